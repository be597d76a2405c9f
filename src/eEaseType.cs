/// <summary>
/// Easing curves for tweens; each name pairs In, Out or InOut with a curve family, while linear and
/// spring have no direction.
/// </summary>
public enum eEaseType
{
	InQuad,        // ease_in_quad
	OutQuad,       // ease_out_quad
	InOutQuad,     // ease_inout_quad
	InCubic,       // ease_in_cubic 
	OutCubic,      // ease_out_cubic
	InOutCubic,    // ease_inout_cubic
	InQuart,       // ease_in_quart
	OutQuart,      // ease_out_quart
	InOutQuart,    // ease_inout_quart
	InQuint,       // ease_in_quint
	OutQuint,      // ease_out_quint
	InOutQuint,    // ease_inout_quint
	InSine,        // ease_in_sine
	OutSine,       // ease_out_sine
	InOutSine,     // ease_inout_sine
	InExpo,        // ease_in_expo
	OutExpo,       // ease_out_expo
	InOutExpo,     // ease_inout_expo
	InCirc,        // ease_in_circ
	OutCirc,       // ease_out_circ
	InOutCirc,     // ease_inout_circ
	linear,        // linear
	spring,        // spring
	InBounce,      // ease_in_bounce
	OutBounce,     // ease_out_bounce
	InOutBounce,   // ease_inout_bounce
	InBack,        // ease_in_back
	OutBack,       // ease_out_back
	InOutBack,     // ease_inout_back
	InElastic,     // ease_in_elastic
	OutElastic,    // ease_out_elastic
	InOutElastic   // ease_inout_elastic
}

using UnityEngine;

/// <summary>
/// Passed to MoveIn and MoveOut to pick which transforms animate.
/// </summary>
public enum eGUIMove
{
	/// <summary>
	/// Move only self
	/// </summary>
	Self,
	/// <summary>
	/// Move only directly attached children
	/// </summary>
	Children,
	/// <summary>
	/// Move self and children
	/// </summary>
	SelfAndChildren
}

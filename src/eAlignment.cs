/*
 * Alignment choices: Current, plus nine positions from top-left to bottom-right.
 */
using UnityEngine;

public enum eAlignment
{
	Current,
	TopLeft,
	TopCenter,
	TopRight,
	LeftCenter,
	Center,
	RightCenter,
	BottomLeft,
	BottomCenter,
	BottomRight
};

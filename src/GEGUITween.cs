/*
 * Two parallel enums pick where a move starts (ePosMoveIn, From_ values) and where it ends
 * (ePosMoveOut, To_ values). Both list the same sixteen targets in the same order.
 */
using UnityEngine;

public enum ePosMoveIn
{
	From_ParentPosition,
	From_SpecificPosition,
	From_UpperScreenEdge,
	From_LeftScreenEdge,
	From_RightScreenEdge,
	From_BottomScreenEdge,
	From_UpperLeft,
	From_UpperCenter,
	From_UpperRight,
	From_LeftCenter,
	From_Center,
	From_RightCenter,
	From_BottomLeft,
	From_BottomCenter,
	From_BottomRight,
	From_CurrentPos
};

public enum ePosMoveOut
{
	To_ParentPosition,
	To_SpecificPosition,
	To_UpperScreenEdge,
	To_LeftScreenEdge,
	To_RightScreenEdge,
	To_BottomScreenEdge,
	To_UpperLeft,
	To_UpperCenter,
	To_UpperRight,
	To_LeftCenter,
	To_Center,
	To_RightCenter,
	To_BottomLeft,
	To_BottomCenter,
	To_BottomRight,
	To_CurrentPos
};

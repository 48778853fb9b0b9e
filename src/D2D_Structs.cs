/*
 * Declares an integer min/max rectangle struct and a three-value split-order enum.
 */
using UnityEngine;

public struct D2D_Rect
{
	public int XMin, XMax, YMin, YMax;
}

public enum D2D_SplitOrder
{
	Default,
	KeepLargest,
	KeepSmallest
}

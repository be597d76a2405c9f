/*
 * Scales the bar width by ratio and clamps only negative ratios to zero.
 */
using UnityEngine;

public class ProcessBar: MonoBehaviour {
	public tk2dSlicedSprite bar;

	public Vector2 barSize;

	public void setBar(float ratio)
	{
		bar.dimensions = new Vector2((ratio<0 ? 0: ratio) * barSize.x, barSize.y);
	}
}

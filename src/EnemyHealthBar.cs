/*
 * Sets the enemy health bar width to ratio times full width, with negative ratios drawn as zero.
 */
using UnityEngine;

public class EnemyHealthBar : MonoBehaviour
{
    public tk2dSlicedSprite bar;
    public Vector2 barSize;

    public void setHp(float ratio)
    {
        bar.dimensions = new Vector2((ratio < 0 ? 0 : ratio) * barSize.x, barSize.y);
    }
}

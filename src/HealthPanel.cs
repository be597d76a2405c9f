/*
 * Drives the player's HP and SP bars and the level label. Each bar's width is its full size times
 * the given ratio, with negative ratios drawn as zero.
 */
using UnityEngine;

public class HealthPanel : MonoBehaviour
{
    public tk2dSlicedSprite hp;
    public Vector2 hpSize;
    public tk2dSlicedSprite sp;
    public Vector2 spSize;
    public tk2dTextMesh lvText;

    public void setHp(float ratio)
    {
        hp.dimensions = new Vector2((ratio < 0 ? 0 : ratio) * hpSize.x, hpSize.y);
    }

    public void setSp(float ratio)
    {
        sp.dimensions = new Vector2((ratio < 0 ? 0 : ratio) * spSize.x, spSize.y);
    }

    public void setLv(int lv)
    {
        lvText.text = lv + string.Empty;
    }
}

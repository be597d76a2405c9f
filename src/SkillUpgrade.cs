/*
 * Upgrade row for one skill, whose level comes from saved data. The price is looked up per level
 * in skillPrice, and the bonus, level count and bar are shown. UpSkill spends coins, raises the
 * level and saves, then always redraws the row through UpdateSkill.
 */
using UnityEngine;

public class SkillUpgrade : MonoBehaviour
{
    private int skillData = 0;
    public int skillId;
    public string skillName;
    public int skillMax = 10;
    public int skillBonusLv = 1;
    /// <summary>
    /// Indexed by the current level, so it needs skillMax + 1 entries; UpdateSkill reads
    /// skillPrice[skillData] even at the maximum.
    /// </summary>
    public int[] skillPrice;
    public int skillBonusDefault;

    public ProcessBar skillBar;

    public tk2dTextMesh nameText;
    public tk2dTextMesh skillText;
    public tk2dTextMesh detailText;
    public tk2dTextMesh detail2Text;
    public tk2dTextMesh priceText;
    public tk2dTextMesh moneyText;

    void Start()
    {
        nameText.text = skillName;
        UpdateSkill();
    }

    public void UpSkill()
    {
        // Needs enough coins for the current level's price and room below skillMax.
        if (Data.PlayerCoin >= skillPrice[skillData] && skillData < skillMax)
        {
            Data.PlayerCoin -= skillPrice[skillData];
            Data.PlayerSkill[skillId]++;
            Data.SavePlayer();
            moneyText.text = Data.PlayerCoin + string.Empty;
        }
        UpdateSkill();
    }

    public void UpdateSkill()
    {
        skillData = Data.PlayerSkill[skillId];

        priceText.text = skillPrice[skillData] + string.Empty;
        // The bonus is the level times skillBonusLv plus skillBonusDefault. For example, level 3
        // with 1 and 5 shows +8.
        detailText.text = "+" + (skillData * skillBonusLv + skillBonusDefault) + string.Empty;
        // Bonuses of 10 or more get leading spaces before the unit label.
        detail2Text.text = (skillData * skillBonusLv + skillBonusDefault) > 9 ? "   sec" : "sec";
        skillText.text = skillData + " / " + skillMax;
        skillBar.setBar((float)skillData / skillMax);

        // At skillMax the price reads MAX and the collider is disabled, blocking further taps.
        if (skillData < skillMax)
        {
            collider.enabled = true;
        }
        else
        {
            priceText.text = "MAX  ";
            collider.enabled = false;
        }
    }
}

/*
 * Shows the stored coins, level and points, and fills the experience bar.
 */
using UnityEngine;

public class PlayerPanel : MonoBehaviour
{
    public tk2dTextMesh coinText;
    public tk2dTextMesh levelText;
    public tk2dTextMesh pointlText;
    public ProcessBar expBar;

    void Start()
    {
        coinText.text = Data.PlayerCoin + string.Empty;
        levelText.text = Data.PlayerLevel + string.Empty;
        pointlText.text = Data.PlayerPoint + string.Empty;
        // The float cast avoids integer division. For example, 150 exp at level 2 with 100 per
        // level fills 0.75.
        expBar.setBar((float)Data.PlayerExp / (Data.PlayerLevel * GameManager.Instance.levelExp));
    }
}

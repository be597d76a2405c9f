/*
 * Holds the level's UI references: screens, control buttons, dialogs, health panel, new-high popup
 * and the coin and distance labels.
 */
using UnityEngine;

public class LevelUI : MonoBehaviour
{
    [Header("UI")]
    public GameObject mainUI;
    public GameObject startUI;

    [Header("Control")]
    public GameObject jumpBtn;
    public GameObject atkBtn;
    public GameObject untiBtn;
    public BoxButton boxWeaponBtn;
    public BoxButton boxSupportBtn;

    [Header("Dialog")]
    public GameObject completeDialog;
    public GameObject pauseDialog;

    [Header("Panel")]
    public HealthPanel healthBar;
    public NewHighPopup newHigh;

    [Header("Text")]
    public tk2dTextMesh coinText;
    public tk2dTextMesh distanceText;
}

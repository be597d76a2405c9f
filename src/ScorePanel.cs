/*
 * Displays the stored high score and best distance in metres, then slides both icons in when the
 * panel starts.
 */
using UnityEngine;

public class ScorePanel : MonoBehaviour
{
    public tk2dTextMesh highScoreText;
    public tk2dTextMesh highDistanceText;
    public GEAnim highScoreIcon;
    public GEAnim highDistanceIcon;

    void Start()
    {
        highScoreText.text = Data.HiScore + string.Empty;
        highDistanceText.text = Data.HiDistance + "m";
        highScoreIcon.MoveIn(eGUIMove.Self);
        highDistanceIcon.MoveIn(eGUIMove.Self);
    }
}

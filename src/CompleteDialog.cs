/*
 * Sets up the end-of-level dialog. It slides the title, high score and both buttons in, then
 * writes the score, the stored high score, the distance and the elapsed time from the level
 * manager.
 */
using UnityEngine;

public class CompleteDialog : MonoBehaviour
{
    [Header("GE Anim")]
    public GEAnim scoreTitle;
    public GEAnim hiScore;
    public GEAnim exitBtn;
    public GEAnim restartBtn;

    [Header("Text")]
    public tk2dTextMesh scoreText;
    public tk2dTextMesh hiscoreText;
    public tk2dTextMesh distanceText;
    public tk2dTextMesh timeText;

    void Start()
    {
        scoreTitle.MoveIn(eGUIMove.Self);
        hiScore.MoveIn(eGUIMove.Self);
        exitBtn.MoveIn(eGUIMove.Self);
        restartBtn.MoveIn(eGUIMove.Self);

        scoreText.text = LevelManager.Instance.score + string.Empty;
        hiscoreText.text = "Hi Score : " + Data.HiScore;
        distanceText.text = LevelManager.Instance.distance + "m";

        float timeSec = LevelManager.Instance.levelTime;
        // Splits the seconds into whole minutes and leftover whole seconds. For example, 125.7
        // gives 2 and 5, shown as 2:05.
        int minute = Mathf.FloorToInt(timeSec / 60);
        int second = Mathf.FloorToInt(timeSec - (minute * 60));
        timeText.text = string.Format("{0:0}:{1:00}", minute, second);
    }
}

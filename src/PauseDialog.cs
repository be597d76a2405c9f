/*
 * Slides the pause dialog's resume button in when the dialog starts.
 */
using UnityEngine;

public class PauseDialog : MonoBehaviour
{
    [Header("GE Anim")]
    public GEAnim resumeBtn;

    void Start()
    {
        resumeBtn.MoveIn(eGUIMove.Self);
    }
}

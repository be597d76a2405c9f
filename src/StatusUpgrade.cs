/*
 * Row for one status stat that costs a point per upgrade. UpStatus takes one stored point, raises
 * the stat and saves, then always refreshes. UpdateStatus redraws the count and bar and toggles
 * the collider and point alert.
 */
using UnityEngine;

public class StatusUpgrade : MonoBehaviour
{
    private int statusData = 0;
    public int statusId;
    public string statusName;
    public int statusMax = 100;

    public ProcessBar statusBar;

    public tk2dTextMesh nameText;
    public tk2dTextMesh statusText;
    public tk2dTextMesh pointText;

    public GameObject pointAlert;

    void Start()
    {
        nameText.text = statusName;
        UpdateStatus();
    }

    public void UpStatus()
    {
        // Needs a spare point and room below statusMax; otherwise only the refresh runs.
        if (Data.PlayerPoint > 0 && statusData < statusMax)
        {
            Data.PlayerPoint--;
            Data.PlayerStatus[statusId]++;
            Data.SavePlayer();
            pointText.text = Data.PlayerPoint + string.Empty;
        }
        UpdateStatus();
    }

    public void UpdateStatus()
    {
        statusData = Data.PlayerStatus[statusId];

        statusText.text = statusData + " / " + statusMax;
        statusBar.setBar((float)statusData / statusMax);

        // The row takes taps only while points remain and the stat is below the cap, so 100/100
        // stays disabled.
        if (Data.PlayerPoint > 0 && statusData < statusMax)
        {
            collider.enabled = true;
        }
        else
        {
            collider.enabled = false;
        }

        // The alert follows the shared point total and hides once it reaches zero.
        pointAlert.SetActive(Data.PlayerPoint > 0 ? true : false);
    }
}

using UnityEngine;

public class SavePanel : MonoBehaviour
{
    public tk2dTextMesh saveVersionText;
    public tk2dTextMesh saveDateText;

    void Start()
    {
        // The save version is the current constant; only the date comes from the save data.
        saveVersionText.text = "Save Version : " + Data.SaveDataVersion + string.Empty;
        saveDateText.text = Data.SaveDate + string.Empty;
    }
}

using UnityEngine;

public class SavePanel : MonoBehaviour
{
    public tk2dTextMesh saveVersionText;
    public tk2dTextMesh saveDateText;

    void Start()
    {
        // The save version is a fixed literal; only the date comes from the save data.
        saveVersionText.text = "Save Version : " + 1.1f + string.Empty;
        saveDateText.text = Data.SaveDate + string.Empty;
    }
}

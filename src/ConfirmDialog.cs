/*
 * While enabled, this limits UI raycasts to this dialog's layer so only it takes input.
 */
using UnityEngine;

public class ConfirmDialog : MonoBehaviour
{
    public tk2dUICamera uiControl;

    void OnEnable()
    {
        uiControl.raycastLayerMask = 1 << gameObject.layer;
    }

    void OnDisable()
    {
        // A mask of -1 sets every bit, so disabling the dialog restores raycasts on all layers.
        uiControl.raycastLayerMask = -1;
    }

    public void CloseDialog()
    {
        gameObject.SetActive(false);
    }
}

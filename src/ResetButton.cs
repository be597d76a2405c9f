/*
 * ResetButtonPress opens a confirmation dialog. ResetConfirm closes it, restores the default
 * player data and reloads the current scene.
 */
using UnityEngine;

public class ResetButton: MonoBehaviour
{
	#region Public Fields & Editor Parameters
	
	public GameObject confirmDialog;
	
	#endregion
	
	#region Public Methods
	
	public void ResetButtonPress()
	{
		confirmDialog.SetActive(true);
	}
	
	public void ResetConfirm()
	{
		confirmDialog.SetActive(false);
		Data.SetDefalutPlayer();
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	#endregion
}

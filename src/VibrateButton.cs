/*
 * Keeps a toggle in step with the vibration setting. SetVibrate stores the new state, saves the
 * options and calls GameManager's Vibrate right away.
 */
using UnityEngine;

public class VibrateButton: MonoBehaviour
{
	#region Private Fields
	
	private tk2dUIToggleButton vibrateButton;
	
	#endregion
	
	#region Public Methods
	
	private void Start()
	{
		vibrateButton = gameObject.GetComponent<tk2dUIToggleButton>();
		vibrateButton.IsOn = Data.VibrateEnabled;
	}
	
	public void SetVibrate()
	{
		Data.VibrateEnabled = vibrateButton.IsOn; 
		Data.SaveOption();
		GameManager.Instance.Vibrate();
	}
	
	#endregion
}

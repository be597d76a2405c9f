/*
 * Keeps a toggle in step with the sound-effect volume. The toggle is on when the volume is above
 * zero, and SetSound stores 1 or 0 and saves.
 */
using UnityEngine;

public class SoundButton: MonoBehaviour
{
	#region Private Fields
	
	private tk2dUIToggleButton soundButton;
	
	#endregion
	
	#region Public Methods

	private void Start()
	{
		soundButton = gameObject.GetComponent<tk2dUIToggleButton>();
		soundButton.IsOn = Data.SoundSEVolume > 0 ? true : false;
	}

	public void SetSound()
	{
		Data.SoundSEVolume = soundButton.IsOn ? 1 : 0;
		Data.SaveOption();
	}
	
	#endregion
}

/*
 * Keeps a toggle in step with the music volume. The toggle is on when the volume is above zero,
 * and SetBGM stores 1 or 0 and saves.
 */
using UnityEngine;

public class MusicButton: MonoBehaviour
{
	#region Private Fields
	
	private tk2dUIToggleButton bgmButton;
	
	#endregion
	
	#region Public Methods

	private void Start()
	{
		bgmButton = gameObject.GetComponent<tk2dUIToggleButton>();
		bgmButton.IsOn = Data.SoundBGMVolume > 0 ? true : false;
	}

	public void SetBGM()
	{
		Data.SoundBGMVolume = bgmButton.IsOn ? 1 : 0;
		Data.SaveOption();
	}
	
	#endregion
}

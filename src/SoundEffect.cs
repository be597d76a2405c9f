/*
 * Each time it is enabled, plays its clip once at the saved effect volume, then recycles after the
 * clip's length.
 */
using UnityEngine;

public class SoundEffect : MonoBehaviour {
	void OnEnable() {
		audio.PlayOneShot(audio.clip, Data.SoundSEVolume);
		this.Invoke("PlayCompleted", audio.clip.length);
	}
	
	private void PlayCompleted() {
		gameObject.Recycle();
	}
}

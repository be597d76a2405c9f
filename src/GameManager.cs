/*
 * Holds a static Instance with game-wide settings, loads saved options on Awake, saves them on
 * quit, and vibrates only when enabled.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public static GameManager Instance;
	public bool showEnemyHealth =false;
	public int levelExp=100;
	public bool showDamagePopup =true;

	void Awake () {
		Instance = this;
		Data.LoadOption();
	}

	public void Vibrate() {
		if(Data.VibrateEnabled){
			Handheld.Vibrate ();
		}
	}

	void OnApplicationQuit() {
		Data.SaveOption();
	}


}

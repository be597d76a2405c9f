/*
 * Runs the home menu: loads saved data, plays looping music, and swaps the main menu for one of
 * four dialogs. Music and effect volumes follow Data every frame. A shared menuButtonEnable flag
 * blocks menu presses from when a dialog opens until 1.5 seconds after its close, which schedules
 * MenuButtonEnable. The banner stored in Data.AdsBannerId is hidden on play or run and shown again
 * after the play dialog closes.
 */
using UnityEngine;
using System.Collections;

public class HomeScene : MonoBehaviour
{
	public AudioSource seAudio;
	public GEAnim mainMenu;
	public GEAnim mainDialog;
	public GEAnim settingDialog;
	public GEAnim creditDialog;
	public GEAnim tutorialDialog;
	public GameObject gameCenterBtn;
	public GameObject rateBtn;
	string jumpSceneName;
	bool menuButtonEnable = true;

	void Awake ()
	{
		Data.LoadStat (0);
		Data.LoadPlayer ();

		// In this class, dialogs are shown and hidden afterwards only through MoveIn and MoveOut,
		// never SetActive.
		mainDialog.gameObject.SetActive (true);
		settingDialog.gameObject.SetActive (true);
		creditDialog.gameObject.SetActive (true);
		tutorialDialog.gameObject.SetActive (true);
		rateBtn.SetActive (true);
	}

	void Start ()
	{
		audio.Play ();
		audio.loop = true;
		mainMenu.MoveIn (eGUIMove.SelfAndChildren);
	}
	
	void Update ()
	{
		// Reapplied each frame, so any change to Data's volumes is heard by the next frame.
		audio.volume = Data.SoundBGMVolume;
		seAudio.volume = Data.SoundSEVolume;
	}

	public void RunButtonPress ()
	{
		// Ignores menuButtonEnable; the banner is hidden only if it is on screen.
		jumpSceneName = "LevelLoad";
		Invoke ("SceneJump", 0.25f);
		if (UM_AdManager.IsBannerOnScreen (Data.AdsBannerId)) {
			UM_AdManager.HideBanner (Data.AdsBannerId);
		}
	}

	public void TestButtonPress ()
	{
		// Overwrites and saves the player's level, points and coins, then reloads Home.
		Data.PlayerLevel = 50;
		Data.PlayerPoint = 49;
		Data.PlayerCoin = 100000;
		Data.SavePlayer ();
		jumpSceneName = "Home";
		Invoke ("SceneJump", 0.25f);
	}

	public void PlayButtonPress ()
	{
		if (!menuButtonEnable)
			return;
		menuButtonEnable = false;
		mainMenu.MoveOut (eGUIMove.SelfAndChildren);
		mainDialog.MoveIn (eGUIMove.SelfAndChildren);
		UM_AdManager.HideBanner (Data.AdsBannerId);
	}

	public void SettingButtonPress ()
	{
		if (!menuButtonEnable)
			return;
		menuButtonEnable = false;
		mainMenu.MoveOut (eGUIMove.SelfAndChildren);
		settingDialog.MoveIn (eGUIMove.SelfAndChildren);
	}

	public void CreditButtonPress ()
	{
		if (!menuButtonEnable)
			return;
		menuButtonEnable = false;
		mainMenu.MoveOut (eGUIMove.SelfAndChildren);
		creditDialog.MoveIn (eGUIMove.SelfAndChildren);
	}

	public void TutorialButtonPress ()
	{
		if (!menuButtonEnable)
			return;
		menuButtonEnable = false;
		mainMenu.MoveOut (eGUIMove.SelfAndChildren);
		tutorialDialog.MoveIn (eGUIMove.SelfAndChildren);
	}

	public void GameCenterButtonPress ()
	{
		// Checks the flag but never clears it, so the menu stays usable afterwards.
		if (!menuButtonEnable)
			return;
		UM_GameServiceManager.Instance.ShowLeaderBoardsUI ();
	}

	public void RateButtonPress ()
	{
		AndroidRateUsPopUp p = AndroidRateUsPopUp.Create ("Like this game", "Please rate to support future updates!", "https://play.google.com/store/apps/details?id=com.example.tsunarunner");
		// Resolves to the AndroidDialogResult overload; both overloads do nothing.
		p.ActionComplete += OnRatePopUpClose;
	}

	void OnRatePopUpClose (IOSDialogResult result)
	{
	}

	void OnRatePopUpClose (AndroidDialogResult result)
	{
	}

	public void CloseMainDialog ()
	{
		// While a re-enable is pending, repeated close presses are ignored.
		if (IsInvoking ("MenuButtonEnable"))
			return;
		// A close at time t re-enables the menu at t+1.5 s.
		Invoke ("MenuButtonEnable", 1.5f);
		StartCoroutine (CloseMainDialogs ());
	}

	IEnumerator CloseMainDialogs ()
	{
		mainDialog.MoveOut (eGUIMove.SelfAndChildren);
		mainMenu.MoveIn (eGUIMove.SelfAndChildren);
		yield return new WaitForSeconds (1.5f);
		// Shown at the same moment the menu is re-enabled.
		UM_AdManager.ShowBanner (Data.AdsBannerId);
	}

	public void CloseSettingDialog ()
	{
		if (IsInvoking ("MenuButtonEnable"))
			return;
		Invoke ("MenuButtonEnable", 1.5f);
		settingDialog.MoveOut (eGUIMove.SelfAndChildren);
		mainMenu.MoveIn (eGUIMove.SelfAndChildren);
	}

	public void CloseCreditDialog ()
	{
		if (IsInvoking ("MenuButtonEnable"))
			return;
		Invoke ("MenuButtonEnable", 1.5f);
		creditDialog.MoveOut (eGUIMove.SelfAndChildren);
		mainMenu.MoveIn (eGUIMove.SelfAndChildren);
	}

	public void CloseTutorialDialog ()
	{
		if (IsInvoking ("MenuButtonEnable"))
			return;
		Invoke ("MenuButtonEnable", 1.5f);
		tutorialDialog.MoveOut (eGUIMove.SelfAndChildren);
		mainMenu.MoveIn (eGUIMove.SelfAndChildren);
	}

	void MenuButtonEnable ()
	{
		menuButtonEnable = true;
	}

	void SceneJump ()
	{
		// jumpSceneName must be set before SceneJump is invoked.
		Application.LoadLevel (jumpSceneName);
	}
}

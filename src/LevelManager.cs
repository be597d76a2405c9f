/*
 * Runs one level as a singleton that holds the level state, score counters, scene parents and item
 * prefabs. The integer state goes from READY to PLAY through StateControl and toggles between PLAY
 * and PAUSED with time scale 0 and 1. After PlayerDie it reaches COMPLETED two seconds later,
 * where StateControl restarts the scene. Level, score and HUD updates run each physics step only
 * in PLAY, and completion saves player and record stats through Data.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {
	public static LevelManager Instance;

	/// <summary>
	/// Values held in state; StateControl picks the transition from the current one.
	/// </summary>
	protected static int GAME_READY		=1;
	protected static int GAME_PLAY 		=2;
	protected static int GAME_PAUSED	=3;
	protected static int GAME_COMPLETED	=4;

	public int LevelId;
	public LevelUI ui;
	protected int state;
	/// <summary>
	/// Time since level load at the moment StartLevel ran; levelTime is measured from it.
	/// </summary>
	private float startTime =0;

	//Level
	//LevelProperty
	public float levelTime { get; private set; }
	public int coin { get; set; }
	public int distance { get; set; }
	public int score { get; set; }

	//Parent
	[Header("Parent")]
	public Transform enemyParent;
	public Transform effectParent;
	public Transform fireParent;
	public Transform floorParent;
	public Transform itemParent;
	public Transform soundParent;
	public Transform cloudParent;
	
	//Buff
	[Header("Item")]
	public Item coinPrefab;
	public Item flamePrefab;
	public Item plasterPrefab;

	public Item boxSkyPrefab;
	public Item boxSkyDashPrefab;
	public Item boxSkyNatsuPrefab;
	public Item boxSkyXPrefab;

	public Item boxRainPrefab;
	public Item boxRainBirdPrefab;

	public Item boxStromPrefab;
	public Item boxStromLavaPrefab;

	public Item boxThunderPrefab;
	public Item boxThunderBallPrefab;
	public Item boxCloudPrefab;
	public Item boxCloudRollPrefab;
	public Item boxSunPrefab;
	public Item boxSunWavePrefab;
	
	public Item boxGuardPrefab;
	public Item boxBonusAtkPrefab;
	public Item boxBonusJumpPrefab;
	public Item boxBonusSpeedPrefab;

	//Debug
	[Header("Debug")]
	public GameObject[] poolDebug;
	
	/// <summary>
	/// Loads this level's stats and publishes the singleton before any Start runs.
	/// </summary>
	protected virtual void Awake() {
		Data.LoadStat(LevelId);
		Instance = this;
	}
	
	protected virtual void Start() {
		// Background music loops, and Update keeps its volume matched to the saved BGM volume
		// every frame.
		audio.Play();
		audio.loop =true;

		initLevel();
		initPanel();
		// The level waits in READY until StateControl starts it.
		state =GAME_READY;
	}

	protected virtual void initLevel() {
		coin   =Data.PlayerCoin;
	}

	protected virtual void initPanel() {
		ui.healthBar.setLv(PlayerManager.Instance.level);
		ui.healthBar.setHp(PlayerManager.Instance.getHpRatio());
		ui.healthBar.setSp(PlayerManager.Instance.getSpRatio());
		ui.coinText.text ="x"+coin;
		ui.distanceText.text =0+"m";

	}

	void Update() {
		audio.volume =Data.SoundBGMVolume;
	}
	
	protected virtual void FixedUpdate() {
		if(state == GAME_PLAY) {
			UpdateLevel();
			UpdateScore();
			UpdatePanel();
		}
	}

	protected virtual void UpdateLevel() {}
	protected virtual void UpdateScore() {}
	
	/// <summary>
	/// The Unti button shows only at full sp. A box lock icon shows when sp is below the box cost
	/// or crazy mode is on, so sp 30 with boxSp 50 locks it; boxes the player doesn't hold are
	/// skipped.
	/// </summary>
	public virtual void UpdatePanel() {
		ui.healthBar.setHp(PlayerManager.Instance.getHpRatio());
		ui.healthBar.setSp(PlayerManager.Instance.getSpRatio());
		ui.coinText.text ="x"+coin;
		
		ui.untiBtn.SetActive(PlayerManager.Instance.sp == PlayerManager.Instance.MaxSp? true:false);
		if(PlayerManager.Instance.boxWeapon != null){
			ui.boxWeaponBtn.lockIcon.SetActive(PlayerManager.Instance.sp < PlayerManager.Instance.boxWeapon.boxSp 
			                                   || PlayerManager.Instance.isCrazyMode? true:false);
		}
		if(PlayerManager.Instance.boxSupport != null){
			ui.boxSupportBtn.lockIcon.SetActive(PlayerManager.Instance.sp < PlayerManager.Instance.boxSupport.boxSp 
			                                   || PlayerManager.Instance.isCrazyMode? true:false);
		}
	}
	
	public bool isLevelReady() {
		return state == GAME_READY;
	}
	
	public bool isLevelPlay() {
		return state == GAME_PLAY;
	}

	public bool isLevelComplete() {
		return state == GAME_COMPLETED;
	}
	
	/// <summary>
	/// Runs by Invoke from PlayerDie: stores exp and coins, offers distance, score and time as
	/// records, then shows the completion dialog with a banner.
	/// </summary>
	private void CompleteLevel() {
		state =GAME_COMPLETED;
		UpdatePanel();
		//save
		Data.PlayerExp=PlayerManager.Instance.exp;
		Data.PlayerCoin =coin;
		Data.SavePlayer();
		Data.UpdateHiDistance(distance);
		Data.UpdateHiScore(score);
		Data.UpdateHiTime(levelTime);
		Data.SaveStat(LevelId);
		//UI
		ui.completeDialog.SetActive(true);
		UM_AdManager.ShowBanner(Data.AdsBannerId);
	}

	public void ExitLevel() {
		// Restores time scale 1 before leaving, since pausing sets it to 0.
		Time.timeScale =1;
		SceneJump("Home");
		UM_AdManager.ShowInterstitialAd();
	}
	
	private void PauseLevel() {
		state =GAME_PAUSED;
		// Time scale 0 freezes physics while paused, and the control buttons are hidden.
		Time.timeScale =0;
		ui.jumpBtn.SetActive(false);
		ui.atkBtn.SetActive(false) ;
		ui.untiBtn.SetActive(false) ;
		ui.boxWeaponBtn.setActive(false);
		ui.boxSupportBtn.setActive(false);
		
		ui.pauseDialog.SetActive(true);
		UM_AdManager.ShowBanner(Data.AdsBannerId);
	}
	
	private void ResumeLevel() {
		state =GAME_PLAY;
		Time.timeScale =1;
		ui.atkBtn.SetActive(true);
		ui.jumpBtn.SetActive(true);
		// Box buttons come back only for boxes the player holds.
		ui.untiBtn.SetActive(PlayerManager.Instance.sp == PlayerManager.Instance.MaxSp? true:false);
		
		if(PlayerManager.Instance.boxWeapon != null){
			ui.boxWeaponBtn.setActive(true);
		}
		if(PlayerManager.Instance.boxSupport != null){
			ui.boxSupportBtn.setActive(true);
		}
		
		ui.pauseDialog.SetActive(false);
		UM_AdManager.HideBanner(Data.AdsBannerId);
	}
	

	private void RestartLevel() {
		SceneJump("LevelLoad");
		UM_AdManager.HideBanner(Data.AdsBannerId);
		UM_AdManager.ShowInterstitialAd();
	}

	private void StartLevel() {
		state =GAME_PLAY;
		startTime =Time.timeSinceLevelLoad;
		PlayerManager.Instance.moveEnable =true;
		ui.mainUI.SetActive(true);
		ui.startUI.SetActive(false);
	}
	
	/// <summary>
	/// Single entry point for the Escape key: READY starts the level, PLAY pauses it, PAUSED
	/// resumes it and COMPLETED restarts it.
	/// </summary>
	public void StateControl(){
		if(state == GAME_READY) {
			StartLevel();
		}else if(state == GAME_PLAY) {
			PauseLevel();
		}else if(state == GAME_PAUSED){
			ResumeLevel();
		}else if(state == GAME_COMPLETED){
			RestartLevel();
		}
	}

	/// <summary>
	/// Debug toggle between PLAY and PAUSED that only freezes time and logs player progress and
	/// pool counts; the pause UI is left unchanged.
	/// </summary>
	public void StateDebug(){
		if(state == GAME_PLAY) {
			state =GAME_PAUSED;
			Time.timeScale =0;
			Debug.Log("[Debug :: Player Lv:"+PlayerManager.Instance.level+" - Exp: "+PlayerManager.Instance.exp+"/"+PlayerManager.Instance.nextLevelExp+"   Point: "+Data.PlayerPoint+" ]" );
			foreach(GameObject item in poolDebug) {
				Debug.Log(item.name+" > Pool : "+item.CountPooled()+" / Spawn : "+item.CountSpawned());
			}
		}else if(state == GAME_PAUSED){
			state =GAME_PLAY;
			Time.timeScale =1;
		}
	}
		
	/// <summary>
	/// Destroys the pooled instances of every item prefab; runs before each scene load and on quit.
	/// </summary>
	protected virtual void ClearPool() {
		coinPrefab.DestroyAll();
		flamePrefab.DestroyAll();
		plasterPrefab.DestroyAll();

		boxSkyPrefab.DestroyAll();
		boxSkyDashPrefab.DestroyAll();
		boxSkyNatsuPrefab.DestroyAll();
		boxSkyXPrefab.DestroyAll();
		
		boxRainPrefab.DestroyAll();
		boxRainBirdPrefab.DestroyAll();

		boxStromPrefab.DestroyAll();
		boxStromLavaPrefab.DestroyAll();

		boxThunderPrefab.DestroyAll();
		boxThunderBallPrefab.DestroyAll();
		boxCloudPrefab.DestroyAll();
		boxCloudRollPrefab.DestroyAll();
		boxSunPrefab.DestroyAll();
		boxSunWavePrefab.DestroyAll();

		boxGuardPrefab.DestroyAll();
		boxBonusAtkPrefab.DestroyAll();
		boxBonusJumpPrefab.DestroyAll();
		boxBonusSpeedPrefab.DestroyAll();
	}
	

	public virtual void PlayerWarp() {
	}

	/// <summary>
	/// Hides the controls, adds distance to score and fixes levelTime now, then completes the level
	/// two seconds later.
	/// </summary>
	public virtual void PlayerDie() {
		ClearPool();
		ui.jumpBtn.SetActive(false);
		ui.atkBtn.SetActive(false) ;
		ui.boxWeaponBtn.gameObject.SetActive(false);
		ui.boxSupportBtn.gameObject.SetActive(false);
		ui.untiBtn.SetActive(false) ;
		score +=distance;
		levelTime =Time.timeSinceLevelLoad - startTime;
		Invoke("CompleteLevel",2.0f);
	}
	
	/// <summary>
	/// ClearPool runs before every scene load.
	/// </summary>
	protected virtual void SceneJump(string scene) {
		ClearPool();
		Application.LoadLevel(scene);
	}


	protected virtual void OnApplicationQuit(){
		ClearPool();
	}

}

/*
 * Static game state: player progress, per-level records, and options, saved to PlayerPrefs in
 * groups. Each save writes a shared header (version, date) and an "on" flag for its group. A load
 * reads a group only when the stored version matches exactly and that group's flag exists. The
 * version and date keys are shared by all groups, so SaveDate reflects the most recent save of any
 * group.
 */
using UnityEngine;
using System;

public static class Data {
	/// <summary>
	/// The load check compares this value exactly, so any change to it makes every existing save
	/// fail to load.
	/// </summary>
	public const float SaveDataVersion = 1.1f;
	/// <summary>
	/// Stays "(non)" until a save is written or a load passes its header check.
	/// </summary>
	public static string SaveDate = "(non)";
	public static int AdsBannerId = 0;
	
	// =================
	// Player Data
	// =================
	public static int PlayerLevel = 1;
	public static int PlayerExp = 0;
	public static int PlayerPoint = 0;
	public static int PlayerCoin = 0;
	public static int PlayerItemSize = 5;
	/// <summary>
	/// The arrays are allocated once, from the size fields, when the class is first used. Each loop
	/// below runs up to its size field, so that field must equal its array's length.
	/// </summary>
	public static int[] PlayerItem = new int[PlayerItemSize];
	public static int PlayerStatusSize = 3;
	public static int[] PlayerStatus = new int[PlayerStatusSize];
	public static int PlayerSkillSize = 2;
	public static int[] PlayerSkill = new int[PlayerSkillSize];
	
	// =================
	// Level Stat Data
	// =================
	public static int HiDistance = 0;
	public static int HiScore = 0;
	public static float HiTime = 0;
	
	// =================
	// Option Data
	// =================
	public static float SoundBGMVolume = 1f;
	public static float SoundSEVolume = 1f;
	public static bool VibrateEnabled = false;
	
	// =========================
	// Method
	// =========================
	public static void UpdateHiDistance(int newDistannce) 
	{
		// Only a strictly higher value replaces the record, so a tie keeps the stored one. The
		// same holds for score and time below.
		if (newDistannce > Data.HiDistance) 
		{
			Data.HiDistance = newDistannce;
		}
	}
	
	public static void UpdateHiScore(int newScore) 
	{
		if (newScore > Data.HiScore) 
		{
			Data.HiScore = newScore;
		}
	}
	
	public static void UpdateHiTime(float newTime) 
	{
		if (newTime > Data.HiTime) 
		{
			Data.HiTime = newTime;
		}
	}
	
	// =========================
	// SaveData Method
	// =========================
	static private void SaveDataHeader(string dataGroupName) {
		// The "G" format follows the current culture, and the date is kept only as a string.
		SaveDate = DateTime.Now.ToString("G");
		
		PlayerPrefs.SetFloat("SaveDataVersion", SaveDataVersion);
		PlayerPrefs.SetString("SaveDataDate", SaveDate);
		// Only whether this key exists is checked, not its value.
		PlayerPrefs.SetString(dataGroupName, "on");
	}
	
	static private bool CheckSaveDataHeader(string dataGroupName) {
		if(!PlayerPrefs.HasKey("SaveDataVersion")) {
			Debug.Log("SaveData.CheckData : No Save Data");
			return false;
		}
		
		// The version is stored as a float and compared exactly, so only the same constant passes.
		if(PlayerPrefs.GetFloat("SaveDataVersion") != SaveDataVersion) {
			Debug.Log("SaveData.CheckData : No Save Version v" + SaveDataVersion);
			return false;
		}
		
		if(!PlayerPrefs.HasKey(dataGroupName)) {
			Debug.Log("SaveData.CheckData : No " + dataGroupName + " Data");
			return false;
		}
		
		// SaveDate is updated only when every check passes.
		SaveDate = PlayerPrefs.GetString("SaveDataDate");
		
		return true;
	}
	
	// =========================
	// SD_Player
	// =========================
	public static void SetDefalutPlayer() {
		Debug.Log("Set Defalut Player Data");
		
		// Resets player fields to a fresh start: items at 0, status and skill levels at 1. It then
		// saves at once, which also writes the group flag, so the next load finds a valid save.
		PlayerLevel = 1;
		PlayerExp = 0;
		PlayerPoint = 0;
		PlayerCoin = 0;
		for(int i=0; i < PlayerItemSize; i++) {
			PlayerItem[i]= 0;
		}
		for(int i=0; i < PlayerStatusSize; i++) {
			PlayerStatus[i]= 1;
		}
		for(int i=0; i < PlayerSkillSize; i++) {
			PlayerSkill[i]= 1;
		}
		
		SavePlayer();
	}
	
	/// <summary>
	/// Writes the header first and then every player field. PlayerPrefs.Save commits the values to
	/// storage. Any exception is logged and turns into a false return.
	/// </summary>
	public static bool SavePlayer() {
		try {
			SaveDataHeader("SD_Player");
			PlayerPrefs.SetInt("PlayerLevel", Data.PlayerLevel);
			PlayerPrefs.SetInt("PlayerExp", Data.PlayerExp);
			PlayerPrefs.SetInt("PlayerPoint", Data.PlayerPoint);
			PlayerPrefs.SetInt("PlayerCoin", Data.PlayerCoin);
			for(int i=0; i < PlayerItemSize; i++) {
				PlayerPrefs.SetInt("PlayerItem_" + i, PlayerItem[i]);
			}
			for(int i=0; i < PlayerStatusSize; i++) {
				PlayerPrefs.SetInt("PlayerStatus_" + i, PlayerStatus[i]);
			}
			for(int i=0; i < PlayerSkillSize; i++) {
				PlayerPrefs.SetInt("PlayerSkill_" + i, PlayerSkill[i]);
			}
			
			PlayerPrefs.Save();
			
			return true;
		} catch (Exception e) {
			Debug.LogWarning("SaveData.SavePlayer : Failed (" + e.Message + ")");
		}
		
		return false;
	}
	
	public static bool LoadPlayer() {
		try {
			// If no valid player save is found, defaults are written and saved. The method still
			// returns false, the same result as a caught exception.
			if(CheckSaveDataHeader("SD_Player")) {
				Data.PlayerLevel = PlayerPrefs.GetInt("PlayerLevel");
				Data.PlayerExp = PlayerPrefs.GetInt("PlayerExp");
				Data.PlayerPoint = PlayerPrefs.GetInt("PlayerPoint");
				Data.PlayerCoin = PlayerPrefs.GetInt("PlayerCoin");
				for(int i=0; i < PlayerItemSize; i++) {
					PlayerItem[i] = PlayerPrefs.GetInt("PlayerItem_" + i);
				}
				for(int i=0; i < PlayerStatusSize; i++) {
					PlayerStatus[i] = PlayerPrefs.GetInt("PlayerStatus_" + i);
				}
				for(int i=0; i < PlayerSkillSize; i++) {
					PlayerSkill[i] = PlayerPrefs.GetInt("PlayerSkill_" + i);
				}
				
				return true;
			} else {
				SetDefalutPlayer();
			}
		} catch (Exception e) {
			Debug.LogWarning("SaveData.LoadPlayer : Failed (" + e.Message + ")");
		}
		
		return false;
	}
	
	// =========================
	// SD_Option
	// =========================
	public static bool SaveOption() {
		try {
			SaveDataHeader("SD_Option");
			PlayerPrefs.SetFloat("SoundBGMVolume", Data.SoundBGMVolume);
			PlayerPrefs.SetFloat("SoundSEVolume", Data.SoundSEVolume);
			PlayerPrefs.SetInt("VibrateEnabled", Data.VibrateEnabled ? 1 : 0);
			
			PlayerPrefs.Save();
			
			return true;
		} catch (Exception e) {
			Debug.LogWarning("SaveData.SaveOption : Failed (" + e.Message + ")");
		}
		
		return false;
	}
	
	public static bool LoadOption() {
		try {
			// Unlike LoadPlayer, a missing option save sets no defaults. The volume and vibration
			// fields keep whatever values they already have.
			if(CheckSaveDataHeader("SD_Option")) {
				Data.SoundBGMVolume = PlayerPrefs.GetFloat("SoundBGMVolume");
				Data.SoundSEVolume = PlayerPrefs.GetFloat("SoundSEVolume");
				// Any stored value above 0 counts as enabled.
				Data.VibrateEnabled = PlayerPrefs.GetInt("VibrateEnabled") > 0 ? true : false;
				return true;
			} 
		} catch (Exception e) {
			Debug.LogWarning("SaveData.LoadOption : Failed (" + e.Message + ")");
		}
		
		return false;
	}
	
	// =========================
	// SD_Stat
	// =========================
	
	public static bool SaveStat(int level) {
		try {
			// Each level gets its own group and keys. Level 3, for example, uses "SD_L3_Stat" and
			// "L3_HiDistance".
			SaveDataHeader("SD_L" + level + "_Stat");
			PlayerPrefs.SetInt("L" + level + "_HiDistance", Data.HiDistance);
			PlayerPrefs.SetInt("L" + level + "_HiScore", Data.HiScore);
			PlayerPrefs.SetFloat("L" + level + "_HiTime", Data.HiTime);
			
			PlayerPrefs.Save();
			
			return true;
		} catch (Exception e) {
			Debug.LogWarning("SaveData.SaveStat : Failed (" + e.Message + ")");
		}
		
		return false;
	}
	
	public static bool LoadStat(int level) {
		try {
			// When this level has no valid save, the Hi fields are left as they were, so they may
			// still hold another level's records.
			if(CheckSaveDataHeader("SD_L" + level + "_Stat")) {
				Data.HiDistance = PlayerPrefs.GetInt("L" + level + "_HiDistance");
				Data.HiScore = PlayerPrefs.GetInt("L" + level + "_HiScore");
				Data.HiTime = PlayerPrefs.GetFloat("L" + level + "_HiTime");
				return true;
			} 
		} catch (Exception e) {
			Debug.LogWarning("SaveData.LoadStat : Failed (" + e.Message + ")");
		}
		
		return false;
	}
}

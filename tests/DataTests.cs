/*
 * Checks the save layer. It round-trips the player, option and level-0 stat groups. It checks that
 * loads reject a missing save, another save version and a group never saved. It also checks that
 * records only rise.
 */
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void SaveDataRoundTripsPlayerOptionsAndLevelStats()
	{
		// Game.Load runs the lambda, then saves all three groups before the scene loads.
		Game.Load("HomeLoad", () =>
		{
			Data.PlayerLevel = 4; Data.PlayerExp = 30; Data.PlayerPoint = 2; Data.PlayerCoin = 1234;
			Data.PlayerItem[3] = 2; Data.PlayerStatus[1] = 7; Data.PlayerSkill[0] = 5;
			Data.SoundBGMVolume = 0; Data.VibrateEnabled = true;
			Data.HiDistance = 55; Data.HiScore = 77; Data.HiTime = 12.5f;
		});
		// The statics are overwritten, so only a real load from PlayerPrefs can bring the saved
		// values back.
		Data.PlayerLevel = 1; Data.PlayerCoin = 0; Data.PlayerItem[3] = 0; Data.PlayerStatus[1] = 1; Data.PlayerSkill[0] = 1;
		Data.SoundBGMVolume = 1; Data.VibrateEnabled = false; Data.HiDistance = 0; Data.HiScore = 0; Data.HiTime = 0;

		Assert.True(Data.LoadPlayer());
		Assert.True(Data.LoadOption());
		Assert.True(Data.LoadStat(0));
		Assert.Equal((4, 30, 2, 1234), (Data.PlayerLevel, Data.PlayerExp, Data.PlayerPoint, Data.PlayerCoin));
		Assert.Equal((2, 7, 5), (Data.PlayerItem[3], Data.PlayerStatus[1], Data.PlayerSkill[0]));
		Assert.Equal((0f, true), (Data.SoundBGMVolume, Data.VibrateEnabled));
		Assert.Equal((55, 77, 12.5f), (Data.HiDistance, Data.HiScore, Data.HiTime));
		// The save date must have been written, not left at its unset text.
		Assert.NotEqual("(non)", Data.SaveDate);
	}

	[Fact]
	public void HeaderChecksRejectMissingDataOtherVersionsAndMissingGroups()
	{
		Game.Load("HomeLoad");
		// No save at all: the player falls back to the defaults (and they are saved), options stay.
		PlayerPrefs.DeleteAll();
		Data.PlayerLevel = 9; Data.SoundSEVolume = 0.5f;
		Assert.False(Data.LoadPlayer());
		Assert.Equal(1, Data.PlayerLevel);
		Assert.Equal(new[] { 1, 1, 1 }, Data.PlayerStatus);
		Assert.False(Data.LoadOption());
		Assert.Equal(0.5f, Data.SoundSEVolume);

		// Another version rejects every group.
		Data.PlayerLevel = 9;
		Data.SavePlayer();
		Data.HiScore = 5;
		Data.SaveStat(0);
		// Rewriting the version key makes every saved group count as another version.
		PlayerPrefs.SetFloat("SaveDataVersion", 1.0f);
		Data.HiScore = 0;
		Assert.False(Data.LoadStat(0));
		Assert.Equal(0, Data.HiScore);
		Assert.False(Data.LoadPlayer());
		Assert.Equal(1, Data.PlayerLevel);

		// Right version, but the group was never saved: a level's stats keep what they held.
		Data.HiDistance = 3;
		// Level 1's stats were never saved, so the load fails even though the version is right.
		Assert.False(Data.LoadStat(1));
		Assert.Equal(3, Data.HiDistance);
		// The failed player load above saved the defaults, which rewrote the version key, so this
		// load now succeeds.
		Assert.True(Data.LoadPlayer());
	}

	[Fact]
	public void RecordsOnlyRise()
	{
		Data.HiDistance = 10; Data.HiScore = 10; Data.HiTime = 10;
		// 5 is below 10 and is ignored, 20 replaces it, and a lower time of 9 is ignored too.
		Data.UpdateHiDistance(5); Data.UpdateHiScore(20); Data.UpdateHiTime(9);
		Assert.Equal((10, 20, 10f), (Data.HiDistance, Data.HiScore, Data.HiTime));
	}
}

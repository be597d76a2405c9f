/*
 * Drives the home scene with the runner's click and wait commands. It covers boot and the ad
 * banner, dialogs that slide in and out and ignore taps meanwhile, and the move to the level. It
 * also covers the test and reset buttons, options persistence, the info panels, status, skill and
 * shop purchases, tabs, tutorial pages and the credit scroll. Game.Out captures printed text,
 * which is checked for messages such as "[scene] Home" and "nothing clickable".
 */
using UnityEngine;
using Xunit;

public class HomeTests
{
	[Fact]
	public void BootStartsAdsCreatesTheBannerAndLoadsHomeAfterOneAndAHalfSeconds()
	{
		// The scene change must happen between 1.4 and 1.5 seconds.
		var printed = Game.Out(() => { Game.Load("HomeLoad"); Game.Run("wait 1.4"); });
		Assert.Contains("[ads] init", printed);
		Assert.Contains("created", printed);
		Assert.Equal("HomeLoad", Application.loadedLevelName);
		Game.Run("wait 0.1");
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.True(UM_AdManager.IsBannerOnScreen(Data.AdsBannerId));
	}

	[Fact]
	public void MenuSlidesDialogsInAndOutAndIgnoresTapsMeanwhile()
	{
		Game.Load("Home");
		Game.Run("wait 1");
		Assert.True(Game.Shown("MainMenu"));
		// The banner is shown explicitly, so the test can check when dialogs hide it.
		UM_AdManager.ShowBanner(Data.AdsBannerId);
		Game.Run("click Play", "wait 1");
		Assert.True(Game.Shown("MainDialog"));
		Assert.False(Game.Shown("MainMenu"));
		Assert.False(UM_AdManager.IsBannerOnScreen(Data.AdsBannerId));
		Game.Run("click Setting", "wait 1");
		// Setting is ignored while the main dialog covers the menu.
		Assert.False(Game.Shown("SettingDialog"));
		Game.Run("click MainClose", "wait 1");
		Assert.True(Game.Shown("MainMenu"));
		// One second after a close the menu is back, but the banner is still hidden and a Credit
		// tap is ignored. By 1.5 s the banner returns, which is why the loop below waits 1.5 after
		// each close.
		Assert.False(UM_AdManager.IsBannerOnScreen(Data.AdsBannerId));
		Game.Run("click Credit", "wait 0.5");
		Assert.False(Game.Shown("CreditDialog"));
		Assert.True(UM_AdManager.IsBannerOnScreen(Data.AdsBannerId));
		foreach (var (open, close, dialog) in new[] { ("Setting", "SettingClose", "SettingDialog"), ("Credit", "CreditClose", "CreditDialog"), ("Tutorial", "TutorialClose", "TutorialDialog") })
		{
			Game.Run("click " + open, "wait 1");
			Assert.True(Game.Shown(dialog));
			Assert.False(Game.Shown("MainMenu"));
			Game.Run("click " + close, "wait 1.5");
			Assert.False(Game.Shown(dialog));
			Assert.True(Game.Shown("MainMenu"));
		}
	}

	[Fact]
	public void RunLoadsTheLevelAfterAQuarterSecondAndHidesTheBanner()
	{
		Game.Load("Home");
		UM_AdManager.ShowBanner(Data.AdsBannerId);
		// The level must load between 0.2 and 0.26 s after Run.
		Game.Run("click Play", "wait 1", "click Run", "wait 0.2");
		Assert.False(UM_AdManager.IsBannerOnScreen(Data.AdsBannerId));
		Assert.Equal("Home", Application.loadedLevelName);
		Game.Run("wait 0.06");
		Assert.Equal("LevelLoad", Application.loadedLevelName);
	}

	[Fact]
	public void TestButtonSavesLevelFiftyWithPointsAndCoinsAndReloadsHome()
	{
		Game.Load("Home");
		Assert.Contains("[scene] Home", Game.Out("click Test", "wait 0.3"));
		// The test button saves level 50, 49 points and 100000 coins, then reloads Home.
		Assert.Equal((50, 49, 100000), (PlayerPrefs.GetInt("PlayerLevel"), PlayerPrefs.GetInt("PlayerPoint"), PlayerPrefs.GetInt("PlayerCoin")));
		Game.Run("click Play", "wait 1");
		Assert.Equal("50", Game.Text("Level"));
		Assert.Equal("100000", Game.Text("Coins"));
	}

	[Fact]
	public void LeaderboardOpensAndRateDialogShowsTitleMessageAndAddress()
	{
		Game.Load("Home");
		Assert.Contains("leaderboard opened", Game.Out("click GameCenter"));
		var rate = Game.Out("click Rate");
		// The rate dialog prints its title, message and address joined by " | ".
		Assert.Contains("Like this game | Please rate to support future updates! | https://", rate);
	}

	[Fact]
	public void OptionsSetSaveAndApplyVolumesAndVibrate()
	{
		Game.Load("Home", () => { Data.SoundBGMVolume = 0.5f; });
		Assert.Equal(0.5f, Data.SoundBGMVolume);
		var home = Find<HomeScene>();
		// Each toggle flips its volume from nonzero to 0. The statics, the saved prefs and both
		// audio sources must follow.
		Game.Run("click Setting", "wait 1", "click Music", "click Sound", "wait 0.02");
		Assert.Equal((0f, 0f), (Data.SoundBGMVolume, Data.SoundSEVolume));
		Assert.Equal((0f, 0f), (PlayerPrefs.GetFloat("SoundBGMVolume"), PlayerPrefs.GetFloat("SoundSEVolume")));
		Assert.Equal((0f, 0f), (home.audio.volume, home.seAudio.volume));
		// A second Music click restores the volume to 1.
		Game.Run("click Music", "wait 0.02");
		Assert.Equal((1f, 1f), (Data.SoundBGMVolume, home.audio.volume));
		Assert.Contains("vibrates", Game.Out("click Vibrate"));
		Assert.Equal(1, PlayerPrefs.GetInt("VibrateEnabled"));
		// A second Vibrate click turns vibration off, so nothing vibrates.
		Assert.DoesNotContain("vibrates", Game.Out("click Vibrate"));
		Data.SoundSEVolume = 0.25f;
		// Quitting saves the options: a volume set only in the static reaches PlayerPrefs.
		Engine.Quit();
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundSEVolume"));
	}

	[Fact]
	public void ResetConfirmsBehindABlockingDialogAndRestoresTheDefaults()
	{
		Game.Load("Home", () => { Data.PlayerCoin = 500; Data.PlayerLevel = 7; });
		Game.Run("click Setting", "wait 1", "click Reset");
		Assert.True(Game.Shown("ConfirmDialog"));
		// The confirm dialog blocks the setting dialog behind it.
		Assert.Contains("nothing clickable named SettingClose", Game.Out("click SettingClose"));
		Game.Run("click ResetCancel");
		// Cancel removes the dialog and leaves the data alone.
		Assert.Null(Game.Find("ConfirmDialog"));
		Assert.Equal(500, Data.PlayerCoin);
		Game.Run("click SettingClose", "wait 1.5", "click Setting", "wait 1", "click Reset");
		// Confirm restores the defaults and reloads Home.
		Assert.Contains("[scene] Home", Game.Out("click ResetConfirm", "wait 0.1"));
		Assert.Equal((0, 1), (PlayerPrefs.GetInt("PlayerCoin"), PlayerPrefs.GetInt("PlayerLevel")));
	}

	[Fact]
	public void PanelsShowSaveProgressRecordsAndThePointAlert()
	{
		Game.Load("Home", () => { Data.PlayerLevel = 3; Data.PlayerExp = 150; Data.PlayerPoint = 2; Data.PlayerCoin = 1234; Data.HiScore = 77; Data.HiDistance = 55; });
		Game.Run("click Setting", "wait 1");
		Assert.Equal("Save Version : 1.1", Game.Text("SaveVersion"));
		Assert.Equal(Data.SaveDate, Game.Text("SaveDate"));
		Game.Run("click SettingClose", "wait 1.5", "click Play", "wait 1");
		Assert.Equal(("1234", "3", "2"), (Game.Text("Coins"), Game.Text("Level"), Game.Text("Points")));
		// 150 exp at level 3 fills the exp bar to a width of 100.
		Assert.Equal(100, Game.Width("ExpBarFill"));
		Assert.Equal(("77", "55m"), (Game.Text("HiScore"), Game.Text("HiDistance")));
		// The alert appears because points remain; the default save in the next Load has none.
		Assert.NotNull(Game.Find("PointAlert"));
		Game.Load("Home");
		Game.Run("click Play", "wait 1");
		Assert.Null(Game.Find("PointAlert"));
	}

	[Fact]
	public void StatusUpgradeSpendsAPointUntilNoneOrTheCap()
	{
		Game.Load("Home", () => { Data.PlayerPoint = 2; Data.PlayerStatus[2] = 100; });
		Game.Run("click Play", "wait 1", "click Status0");
		// Status0 rises from 1 to 2 of its cap of 100 and spends one of the two points.
		Assert.Equal(("2 / 100", "1"), (Game.Text("Status0Value"), Game.Text("Points")));
		Assert.Equal(3, Game.Width("Status0BarFill"));
		Assert.Equal(2, PlayerPrefs.GetInt("PlayerStatus_0"));
		// Status2 is already at its cap of 100, so it is not clickable.
		Assert.Contains("nothing clickable", Game.Out("click Status2"));
		Game.Run("click Status1");
		Assert.Equal(0, Data.PlayerPoint);
		Assert.Null(Game.Find("PointAlert"));
		// With no points left, the status buttons stop being clickable and the alert goes away.
		Assert.Contains("nothing clickable", Game.Out("click Status1"));
		Game.Run("click Status0");
		// The last Status0 click changes nothing.
		Assert.Equal((2, 2, 0), (Data.PlayerStatus[0], Data.PlayerStatus[1], Data.PlayerPoint));
	}

	[Fact]
	public void SkillUpgradeSpendsTheLevelsPriceUntilMax()
	{
		Game.Load("Home", () => { Data.PlayerCoin = 250; Data.PlayerSkill[1] = 10; });
		Game.Run("click Play", "wait 1", "click SkillTab", "click Skill0");
		// Raising Skill0 from level 1 to 2 costs 200 of the 250 coins; the next level costs 300.
		Assert.Equal(50, Data.PlayerCoin);
		Assert.Equal(("2 / 10", "50", "300"), (Game.Text("Skill0Level"), Game.Text("Coins"), Game.Text("Skill0Price")));
		Game.Run("click Skill0");
		// 50 coins cannot pay 300, so the second click changes nothing.
		Assert.Equal((50, 2), (Data.PlayerCoin, Data.PlayerSkill[0]));
		// Skill1 at level 10 of 10 shows MAX and cannot be bought.
		Assert.Equal("MAX  ", Game.Text("Skill1Price"));
		Assert.Contains("nothing clickable", Game.Out("click Skill1"));
	}

	[Fact]
	public void ItemShopSellsSingleItemsOnceAndMultiItemsUpToTheirMax()
	{
		Game.Load("Home", () => { Data.PlayerCoin = 1100; });
		Game.Run("click Play", "wait 1", "click ShopTab", "click Shop0");
		// A single item costs 100, can be bought once, and then shows as selected without its buy
		// button.
		Assert.Equal((1000, 1), (Data.PlayerCoin, PlayerPrefs.GetInt("PlayerItem_0")));
		Assert.NotNull(Game.Find("Shop0Selected"));
		Assert.Null(Game.Find("Shop0Buy"));
		Assert.Contains("nothing clickable", Game.Out("click Shop0"));
		Game.Run("click Shop3", "click Shop3", "click Shop3", "click Shop3");
		// Three Shop3 buys cost 250 each: 1000 - 750 = 250. The fourth buy is refused at the
		// item's max.
		Assert.Equal((3, 250), (Data.PlayerItem[3], Data.PlayerCoin));
		Game.Run("click Shop4");
		// Shop4 costs more than the 250 left, so nothing changes.
		Assert.Equal((0, 250), (Data.PlayerItem[4], Data.PlayerCoin));
	}

	[Fact]
	public void TabsPagesAndTheCreditScrollWhileVisible()
	{
		Game.Load("Home");
		Game.Run("click Play", "wait 1", "click SkillTab");
		Assert.NotNull(Game.Find("SkillTabContent"));
		Assert.Null(Game.Find("StatusTabContent"));
		Game.Run("click MainClose", "wait 1.5", "click Tutorial", "wait 1");
		Assert.Equal((true, false, true), (Game.Find("Page1") != null, Game.Find("PagePrev") != null, Game.Find("PageNext") != null));
		Game.Run("click PageNext", "click PageNext");
		// The tutorial opens on page 1 with only Next. Two Next clicks reach page 3, where only
		// Prev remains.
		Assert.Equal((true, true, false), (Game.Find("Page3") != null, Game.Find("PagePrev") != null, Game.Find("PageNext") != null));
		Game.Run("click TutorialClose", "wait 1.5");
		var text = Find<ContentScroll>().content.transform;
		Game.Run("wait 1");
		// The credit text rests at -200 while its dialog is hidden.
		Assert.Equal(-200, text.localPosition.y);
		Game.Run("click Credit", "wait 1");
		float y = text.localPosition.y;
		Assert.True(y > -200);
		Game.Run("click CreditClose", "wait 1");
		y = text.localPosition.y;
		Game.Run("wait 1");
		// Scrolling stops once the dialog closes, so the position holds.
		Assert.Equal(y, text.localPosition.y);
	}

	/// <summary>
	/// The first active object carrying T. Enumerable.First throws if none does.
	/// </summary>
	static T Find<T>() where T : Component => System.Linq.Enumerable.First(Engine.Active, o => o.GetComponent<T>() != null).GetComponent<T>();
}

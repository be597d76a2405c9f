// Stand-ins for the mobile ad, leaderboard and rate-dialog plug-ins: they print what would be
// shown and keep which banners are on screen. No network, no address is opened.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { BANNER }
public enum AndroidDialogResult { }
public enum IOSDialogResult { }

public static class UM_AdManager
{
	static int banners;
	static readonly HashSet<int> onScreen = new HashSet<int>();

	public static void Init() => Console.WriteLine("[ads] init");

	public static int CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		onScreen.Add(++banners);
		Console.WriteLine("[ads] banner " + banners + " created at " + anchor + ", shown");
		return banners;
	}

	public static void ShowBanner(int id) { onScreen.Add(id); Console.WriteLine("[ads] banner " + id + " shown"); }
	public static void HideBanner(int id) { onScreen.Remove(id); Console.WriteLine("[ads] banner " + id + " hidden"); }
	public static bool IsBannerOnScreen(int id) => onScreen.Contains(id);
	public static void ShowInterstitialAd() => Console.WriteLine("[ads] interstitial shown");
}

public class UM_GameServiceManager
{
	public static readonly UM_GameServiceManager Instance = new UM_GameServiceManager();
	public void ShowLeaderBoardsUI() => Console.WriteLine("[services] leaderboard opened");
}

public class AndroidRateUsPopUp
{
	/// <summary>Never raised: nobody answers the stand-in's dialog.</summary>
#pragma warning disable CS0067
	public event Action<AndroidDialogResult> ActionComplete;
#pragma warning restore CS0067

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		Console.WriteLine("[rate] " + title + " | " + message + " | " + url);
		return new AndroidRateUsPopUp();
	}
}

// Stand-in for the phone-side plugin (ads, analytics, store review, installed-app check, sharing, Google+ sign-in).
// Each action prints one line of what the phone would do; settings come from environment variables.
using System;
using UnityEngine;

public static class Native
{
	static bool s_GooglePlusConnected;

	static void Say(string line) { Engine.Out.WriteLine("Native: " + line); }

	public static int GetMarketType()
	{
		int type;
		return int.TryParse(Environment.GetEnvironmentVariable("GAME_MARKET_TYPE"), out type) ? type : 0;
	}

	public static bool checkInstallPackage(string packageName)
	{
		string list = Environment.GetEnvironmentVariable("GAME_INSTALLED_PACKAGES");
		if (string.IsNullOrEmpty(list)) return false;
		foreach (string name in list.Split(','))
			if (name.Trim() == packageName) return true;
		return false;
	}

	public static void enableAds(bool enable) { Say("enableAds: " + (enable ? "true" : "false")); }
	public static void goReview() { Say("goReview"); }
	public static void TrackPageView(string page) { Say("TrackPageView: " + page); }
	public static void SNSTrackPageView(string page) { Say("SNSTrackPageView: " + page); }
	public static void postTwitter(string text) { Say("postTwitter: " + text); }
	public static void postLine(string text) { Say("postLine: " + text); }
	public static void postGooglePlus(string text) { Say("postGooglePlus: " + text); }

	public static void postFacebook(string linkUrl, string linkName, string description, string pictureUrl)
	{
		Say("postFacebook: " + linkUrl + " | " + linkName + " | " + description + " | " + pictureUrl);
	}

	public static bool isEnableGooglePlus() { return true; }
	public static bool isConnectedGooglePlus() { return s_GooglePlusConnected; }

	// Signs in at once and answers the game as the plugin does: a message to every active object that has a receiver.
	public static void signInGooglePlus()
	{
		s_GooglePlusConnected = Environment.GetEnvironmentVariable("GAME_GOOGLEPLUS_SIGNIN") != "fail";
		Say("signInGooglePlus: " + (s_GooglePlusConnected ? "signed in" : "failed"));
		string answer = s_GooglePlusConnected ? "OnSuccessSigninGooglePlus" : "OnFailedSigninGooglePlus";
		foreach (GameObject go in Engine.SceneObjects()) go.SendMessage(answer, SendMessageOptions.DontRequireReceiver);
	}

	public static void signOutGooglePlus() { s_GooglePlusConnected = false; Say("signOutGooglePlus"); }
	public static void disconnectedGooglePlus() { s_GooglePlusConnected = false; Say("disconnectedGooglePlus"); }
}

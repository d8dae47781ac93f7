using UnityEngine;
using System;

// Share the game's link on Facebook and Twitter
public class BelviriaServiceSocialNetwork : MonoBehaviour {

	public static BelviriaServiceSocialNetwork core;

	public string shareText = "I'm playing Cute Forager, come and play with me!";

	void Awake()
	{
		core = this;
	}

	// the game's page on the Play Store
	public string GameLink
	{
		get { return "https://play.google.com/store/apps/details?id=" + BelviriaGameData.BUNDLE_ID; }
	}

	public void ShareFB()
	{
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(GameLink));
	}

	public void ShareTwitter()
	{
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(shareText) + "&url=" + Uri.EscapeDataString(GameLink));
	}
}

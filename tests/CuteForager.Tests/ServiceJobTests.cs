using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// the jobs around the board: rewards, store, level editor, Google Play, Facebook, sharing and options
public class ServiceJobTests
{
	// the main menu with the daily rewards window closed
	static TestGame Menu()
	{
		TestGame game = new TestGame();
		game.Do("click Deactivate");
		game.Do("wait 1");
		return game;
	}
	
	static string Clicks(TestGame game, params string[] buttons)
	{
		string shown = "";
		foreach(string button in buttons)
			shown += game.Do("click " + button) + game.Do("wait 1");
		return shown;
	}
	
	static float Volume()
	{
		float volume;
		// GetFloat returns false for a parameter the mixer does not expose, so the assertion makes
		// sure the returned volume was really read.
		Assert.True(MainMenu.core.subObtions.audioMixer.GetFloat("Volume", out volume));
		return volume;
	}
	
	[Fact]
	public void DailyRewardDayOneDoubledByTheVideoIsClaimedAndSaved()
	{
		TestGame game = new TestGame();
		Assert.Contains("DaysAttended: Days Attended : 1 Day(s)", game.Look());
		int coins = game.PlayerData.coins;
		// Day 1 doubled by the video pays 1000 coins. The day shows Claimed and off, and both the
		// coins and the claim survive the restart.
		Clicks(game, "Day1", "DoubleRewardAccepted");
		Assert.Equal("Obtained 1000 Coins", TestGame.TopDialog.messageText.text);
		Assert.Contains("[button] Day1 \"Claimed\" [off]", game.Look());
		game = game.Restart();
		Assert.Equal(coins + 1000, game.PlayerData.coins);
		Assert.True(game.PlayerData.dailyRewardData[0].claimed);
	}
	
	[Fact]
	public void WatchingAVideoPaysCoins()
	{
		TestGame game = Menu();
		int coins = game.PlayerData.coins;
		Clicks(game, "OnWatchAdsTriggered");
		Assert.Equal(coins + 200, game.PlayerData.coins);
		Assert.Equal("Thank you for watching\nYou have rewarded 200 coins", TestGame.TopDialog.messageText.text);
	}
	
	[Fact]
	public void StoreListsProductsAnswersUnpaidAndSellsHintsForCoins()
	{
		TestGame game = Menu();
		game.Do("click OnPlusCoinTriggered");
		// The product list only appears during the two-second wait, so that output is searched
		// together with the look.
		Assert.Contains("[button] Product1 \"12,000 Coins\"", game.Do("wait 2") + game.Look());
		Assert.Contains("User cancelled", Clicks(game, "Product1"));
		Assert.Equal("Purchase was cancelled.\nNo charges have been made.", TestGame.TopDialog.messageText.text);
		// CallLeftCallback closes the cancellation dialog first; otherwise the hint button would
		// sit under it.
		Clicks(game, "CallLeftCallback", "OnBuyHintWithCoins");
		Assert.Equal("You don't have enough Coins.", TestGame.TopDialog.messageText.text);
		// 15100 coins leaves 100 after the purchase while hints rise by 3, so this hint pack costs
		// 15000 coins.
		game.PlayerData.coins = 15100;
		int hints = game.PlayerData.hints;
		Clicks(game, "CallLeftCallback", "OnBuyHintWithCoins", "CallLeftCallback");
		Assert.Equal(100, game.PlayerData.coins);
		Assert.Equal(hints + 3, game.PlayerData.hints);
	}
	
	[Fact]
	public void LevelEditorBuildsPlaysSubmitsAndDeletesALevel()
	{
		TestGame game = Menu();
		// The editor runs under a comma-decimal culture, and the saved build still holds orthoSize
		// 6.5.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Clicks(game, "OnBuildLevelTriggered", "CallLeftCallback", "Slot1", "OnCreateLevel");
		game.Do("slide Rows 5");
		Clicks(game, "OnRestartTriggered", "Object3");
		game.Do("tap -1.5 2");
		Clicks(game, "Object1");
		game.Do("tap 1.5 2");
		Clicks(game, "OnPlayTriggered");
		game.Do("swipe right");
		// One right swipe clears the built level and brings up the submit screen.
		Assert.Contains("SubmitTitle: Submit Level", game.Do("wait 3") + game.Look());
		Clicks(game, "OnSubmitTriggered");
		// Submitting with no name only asks for one. The level is submitted after a name is typed
		// and the dialog is closed.
		Assert.Equal("Please Insert your Level Name", TestGame.TopDialog.messageText.text);
		game.Do("type LevelName Hop");
		Clicks(game, "CallLeftCallback", "OnSubmitTriggered");
		Assert.Equal("Your level has been submitted!", TestGame.TopDialog.messageText.text);
		Clicks(game, "CallLeftCallback");
		Assert.Contains("[button] Slot1 \"Hop\"", game.Look());
		Assert.Equal(6.5f, MainMenu.core.buildLevelMenu.allBuildList[0].orthoSize);
		// After deleting and confirming, the editor is closed and reopened, and the slot reads
		// [EMPTY] from the fresh state.
		Clicks(game, "Slot1", "OnDeleteLevel", "CallLeftCallback");
		Assert.Equal("Level has been deleted successfully.", TestGame.TopDialog.messageText.text);
		Clicks(game, "CallLeftCallback", "Deactivate", "OnBuildLevelTriggered");
		Assert.Contains("[button] Slot1 \"[EMPTY]\"", game.Look());
	}
	
	[Fact]
	public void GooglePlayConnectsSubmitsScoresAndShowsAchievements()
	{
		TestGame game = Menu();
		// The completed level count of 4 is the score the leaderboard output is expected to show.
		game.PlayerData.totalCompletedChapterLevel = 4;
		game.PlayerData.coins = 500;
		string profile = DeviceProfile.FilePath;
		// Pointing the device profile at no-account.json makes sign-in fail. The ten-second wait
		// lets that attempt end before the real profile is restored for the next sign-in.
		DeviceProfile.FilePath = Path.Combine(game.DataPath, "no-account.json");
		Assert.Contains("no account to sign in with", Clicks(game, "OnTimeAttackTriggered", "CallLeftCallback"));
		game.Do("wait 10");
		DeviceProfile.FilePath = profile;
		string shown = Clicks(game, "OnLeaderboardTriggered", "CallLeftCallback");
		Assert.False(MainMenu.core.gameManager.gameObject.activeSelf);
		Assert.Contains("signed in as", shown);
		Assert.Contains("shows the leaderboards of Nadia Forager: ADVENTURE_LEADERBOARD_ID_PLACEHOLDER 4,", shown);
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
		Assert.DoesNotContain("OnConnectPlayService", game.Look());
		// Buying the chick character with 500 coins counts one step toward the achievement listed
		// afterwards.
		Clicks(game, "OnShopTriggered", "Characterchick", "OnBuyTriggered", "CallLeftCallback", "Deactivate");
		Assert.Contains("in progress ACHIEVEMENT_ID_PLACEHOLDER_1 1 steps", Clicks(game, "OnAchievementTriggered"));
	}
	
	[Fact]
	public void SavedGameLoadBringsTheSavedProgressBack()
	{
		TestGame game = Menu();
		game.PlayerData.coins = 700;
		// Saving records 700 coins. After they are changed to 5, confirming the overwrite warning
		// on load brings 700 back.
		Clicks(game, "OnConnectPlayService", "OnSavedGameTriggered", "OnSaveGame");
		Assert.Equal("Games Saved", TestGame.TopDialog.messageText.text);
		game.PlayerData.coins = 5;
		Clicks(game, "CallLeftCallback", "OnSavedGameTriggered", "OnLoadGame");
		Assert.Contains("It will OVERWRITE your previous progress", TestGame.TopDialog.messageText.text);
		Clicks(game, "CallLeftCallback");
		Assert.Equal(700, game.PlayerData.coins);
	}
	
	[Fact]
	public void FacebookFriendsConnectInviteAndDisconnect()
	{
		TestGame game = Menu();
		int coins = game.PlayerData.coins;
		Clicks(game, "OnFriendButtonTriggered", "ConnectWithFBTriggered");
		Assert.Contains("ProfileName: Hello, Nadia", game.Look());
		Clicks(game, "InviteFriendButtonTriggered");
		// Inviting friends pays 250 coins. Disconnecting and confirming restores the Connect
		// button and the logged-out state.
		Assert.Equal(coins + 250, game.PlayerData.coins);
		Clicks(game, "CallLeftCallback", "DisconnectFromFBTriggered", "CallLeftCallback");
		Assert.Contains("[button] ConnectWithFBTriggered \"Connect\"", game.Look());
		Assert.False(BelviriaServiceFB.core.IsLoggedIn);
	}
	
	[Fact]
	public void SharingOpensItsPagesAndThanksOnResume()
	{
		TestGame game = Menu();
		Assert.Contains("Open URL: https://www.facebook.com/sharer/", game.Do("click OnShareBtnTriggered"));
		// Pausing and resuming after a share shows the thanks dialog once; a second pause and
		// resume adds no dialog.
		game.Do("pause");
		game.Do("resume");
		Assert.Equal("Thank you for Sharing !! ", TestGame.TopDialog.messageText.text);
		Clicks(game, "CallLeftCallback");
		game.Do("pause");
		game.Do("resume");
		Assert.Equal(0, BelviriaDialogController.core.GetDialogLength());
		Assert.Contains("Open URL: https://twitter.com/intent/tweet", game.Do("click OnShareTwitterBtnTriggered"));
		Assert.Contains("Open URL: https://www.facebook.com/examplegamepage", game.Do("click OpenFacebookPage"));
	}
	
	[Fact]
	public void OptionsSoundIsRememberedBackKeyAsksAndExitQuits()
	{
		TestGame game = Menu();
		Clicks(game, "ShowMenus");
		Assert.True(MainMenu.core.subObtions.IsShowing);
		Clicks(game, "OnSoundTriggered", "ShowMenus");
		Assert.False(MainMenu.core.subObtions.IsShowing);
		// The sound is muted at -80 and stays muted after the restart. Toggling it again sets 0.
		Assert.Equal(-80f, Volume());
		game = game.Restart();
		Assert.Equal(-80f, Volume());
		Clicks(game, "Deactivate", "ShowMenus", "OnSoundTriggered");
		Assert.Equal(0f, Volume());
		game.Do("key escape");
		Assert.Equal("Exit Game ?", TestGame.TopDialog.messageText.text);
		// The right callback declines the exit, so no quit is requested and the dialog is gone.
		// Exit with the left confirmation does quit.
		Clicks(game, "CallRightCallback");
		Assert.False(Engine.QuitRequested);
		Assert.Equal(0, BelviriaDialogController.core.GetDialogLength());
		Clicks(game, "OnExitTriggered", "CallLeftCallback");
		Assert.True(Engine.QuitRequested);
	}
}

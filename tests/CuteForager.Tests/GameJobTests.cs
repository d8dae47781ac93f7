using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

// the jobs around the board, the shops, the rewards, the online levels and the kept progress, played with the player's commands
public class GameJobTests
{
	static TestGame Do(TestGame game, params string[] commands)
	{
		foreach(string command in commands)
			game.Do(command);
		return game;
	}
	
	static TestGame Open(TestGame game, int chapter, int level)
	{
		return Do(game, "click OnPlayButtonTriggered", "wait 1", "click Chapter" + chapter, "wait 1", "click Level" + level, "wait 2");
	}
	
	// swipes a level's hint: 0 up, 1 right, 2 down, 3 left
	static void Clear(TestGame game, int chapter, int level)
	{
		string[] names = {"up", "right", "down", "left"};
		foreach(string step in BelviriaGameData.GetChapterData(chapter.ToString()).GetLevelData(level.ToString()).hintData.Split(','))
			Do(game, "swipe " + names[int.Parse(step)], "wait 1");
		game.Do("wait 2");
	}
	
	static string Message()
	{
		return TestGame.TopDialog?.messageText.text;
	}
	
	const string Start = " 1.0    B    .    *    .";
	static readonly string[] CrackTheEgg = Enumerable.Repeat("tap 0 0", 9).Append("wait 2").ToArray();
	
	[Fact]
	public void RetryRestartsTheBoardAndBackOrTheBackKeyReturnToTheLevels()
	{
		TestGame game = Do(Open(new TestGame(), 1, 1), "swipe right", "wait 1");
		Assert.DoesNotContain(Start, game.Look());
		Do(game, "click OnRetryBtnTriggered", "wait 2");
		Assert.Contains(Start, game.Look());
		foreach(string back in new[] {"click OnBackBtnTriggered", "key escape"})
		{
			Do(game, back, "wait 1");
			Assert.Equal("Back to Level Selection?", Message());
			Do(game, "click CallLeftCallback", "wait 2");
			Assert.False(BelviriaGameMgr.core.gameObject.activeSelf);
			Assert.Contains("ChapterTitle: Chapter 1", game.Look());
			Do(game, "click Level1", "wait 2");
		}
	}
	
	[Fact]
	public void HintsRestartTheBoardAndShowTheSwipesOrOpenTheStoreWhenNoneAreLeft()
	{
		TestGame game = Open(new TestGame(), 1, 1);
		game.PlayerData.hints = 0;
		Do(game, "click OnHelpBtnTriggered", "wait 1");
		Assert.Equal("You don't have any Hint Point.\nBuy Hint Point?", Message());
		Do(game, "click CallLeftCallback", "wait 1");
		Assert.Contains("[button] Product1", game.Look());
		Do(game, "click Deactivate", "wait 1", "swipe down", "wait 1");
		game.PlayerData.hints = 2;
		Do(game, "click OnHelpBtnTriggered", "wait 1");
		Assert.Equal("You have 2 Hint Point.\nUse 1 Hint Point?", Message());
		Do(game, "click CallLeftCallback", "wait 2");
		Assert.Equal(1, game.PlayerData.hints);
		Assert.Contains(Start, game.Look());
		Assert.Contains("Tip1: Swipe Right", game.Look());
		Do(game, "swipe right", "wait 1");
		Assert.Contains("Tip2: Swipe Down", game.Look());
		Do(game, "click OnRetryBtnTriggered", "wait 2", "swipe down", "wait 1");
		Assert.Contains("Tip6: Wrong move!", game.Look());
	}
	
	[Fact]
	public void NightModeSwapsTheTopColourAndTheBackground()
	{
		TestGame game = Open(new TestGame(), 1, 1);
		BelviriaGameMgr mgr = BelviriaGameMgr.core;
		BelviriaBackgroundSwitcher background = BelviriaBackgroundSwitcher.core;
		Do(game, "click OnNightModeBtnTriggered", "wait 1");
		Assert.Equal(mgr.topBGImageNightColor, mgr.topBGImage.color);
		Assert.True(background.bg2.activeSelf && !background.bg1.activeSelf);
		Do(game, "click OnNightModeBtnTriggered", "wait 1");
		Assert.Equal(mgr.topBGImageDayColor, mgr.topBGImage.color);
		Assert.True(background.bg1.activeSelf && !background.bg2.activeSelf);
	}
	
	[Fact]
	public void BuyingAChapterNeedsItsPriceInCoins()
	{
		TestGame game = new TestGame();
		game.PlayerData.coins = 999;
		Do(game, "click OnPlayButtonTriggered", "wait 1", "click Chapter2", "wait 1", "click Chapter2", "wait 1", "click OnBuyTriggered", "wait 1", "click CallLeftCallback", "wait 1");
		Assert.Equal("You don't have enough Coins.\nBuy Coins?", Message());
		Assert.True(game.PlayerData.GetChapterSaveData("2").locked);
		Do(game, "click CallRightCallback", "wait 1");
		game.PlayerData.coins = 1100;
		Do(game, "click OnBuyTriggered", "wait 1", "click CallLeftCallback", "wait 1");
		Assert.False(game.PlayerData.GetChapterSaveData("2").locked);
		Assert.Equal(100, game.PlayerData.coins);
	}
	
	[Fact]
	public void ABoughtCharacterInUsePlaysTheNextBoard()
	{
		TestGame game = Do(new TestGame(), "click Deactivate", "wait 1");
		game.PlayerData.coins = 600;
		Do(game, "click OnShopTriggered", "wait 1", "click Characterchick", "wait 1", "click OnBuyTriggered", "wait 1");
		Assert.Equal("Buy Chick for 500 Coins?", Message());
		Do(game, "click CallLeftCallback", "wait 1", "click OnUseTriggered", "wait 1", "click Deactivate", "wait 1");
		Assert.True(game.PlayerData.GetCharacterData("chick").owned);
		Assert.Equal(100, game.PlayerData.coins);
		Open(game, 1, 1);
		Assert.Contains(" 1.0    C    .    *    .", game.Look());
	}
	
	[Fact]
	public void TheLuckySpinPaysThenCountsDownTwelveHours()
	{
		TestGame game = Open(new TestGame(), 1, 1);
		Clear(game, 1, 1);
		int coins = game.PlayerData.coins, hints = game.PlayerData.hints;
		Do(game, "click OpenFreeCoinsWindow", "wait 1", "click Spin", "wait 4");
		Assert.StartsWith("Congratulation!\nYou got ", Message());
		Assert.True(game.PlayerData.coins > coins ^ game.PlayerData.hints > hints);
		Do(game, "click CallLeftCallback", "wait 1", "click OnCloseBtnTriggered", "wait 1");
		Assert.InRange(BelviriaCoinBonusTimer.core.timeElapsed, 43190f, 43200f);
		Assert.Contains("[button] OpenFreeCoinsWindow \"Free Rewards <color='#68ECFFFF'>(11:59:", game.Look());
		Assert.Contains("button OpenFreeCoinsWindow is off", game.Do("click OpenFreeCoinsWindow"));
		BelviriaCoinBonusTimer.core.timeElapsed = 1;
		Do(game, "wait 2");
		Assert.Contains("[button] OpenFreeCoinsWindow \"Free Rewards\"\n", game.Look());
	}
	
	[Fact]
	public void TappingTheEggWinsACharacterToUse()
	{
		TestGame game = Open(new TestGame(), 1, 1);
		Clear(game, 1, 1);
		game.PlayerData.coins = 1500;
		Do(game, "wait 1", "click OpenFreeCharacterWindow", "wait 1");
		Assert.Equal(0, game.PlayerData.coins);
		Do(game, CrackTheEgg);
		BelviriaSaveCharacter won = game.PlayerData.characterDatas.Single(c => c.owned && c.charID != "bunny");
		Do(game, "click OnUseCharacter", "wait 1");
		Assert.Equal(won.charID, game.PlayerData.usedCharacterID);
		Assert.True(game.Restart().PlayerData.GetCharacterData(won.charID).owned);
	}
	
	[Fact]
	public void AnOnlineLevelCostsARetryPointAFallAndPaysItsClear()
	{
		TestGame game = new TestGame();
		BelviriaGameData.ONLINE_LEVEL_SKIMMING = false;
		TestServer.Server.Answer("submitLevel.php", new Dictionary<string, string> {{"id", "maker"}, {"name", "Bima"}, {"level_name", "Hole Row"}, {"levelData", "1,1,1~3,1,1:3,0,1~0,0,0:1:4.5"}}, "");
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Do(game, "click OnTimeAttackTriggered", "wait 1", "click CallLeftCallback", "wait 3");
		Assert.Equal(4.5f, BelviriaGameMgr.core.levelCamera.orthographicSize);
		string screen = game.Look();
		Assert.Contains("LevelLabel: Hole Row / <size='30'>by Bima</size>", screen);
		Assert.Contains("RetryPoints: 10", screen);
		Do(game, "swipe down", "wait 3");
		Assert.Contains("RetryPoints: 9", game.Look());
		Do(game, "click OnLikeLevelTriggered", "wait 1", "click OnLikeTriggered", "wait 1", "click Deactivate", "wait 1");
		int coins = game.PlayerData.coins;
		Do(game, "swipe right", "wait 2");
		Assert.Contains("LevelTitle: Bima's Level / Completed", game.Look());
		Assert.Equal(coins + 200, game.PlayerData.coins);
		string level = TestServer.Server.Answer("getLevel.php", new Dictionary<string, string> {{"id", "maker"}}, "");
		Assert.Contains("likes=\"1\"", level);
		Assert.Contains("win_data=\"" + GooglePlayManager.Instance.player.playerId + "\"", level);
	}
	
	[Fact]
	public void ProgressIsKeptAcrossARestart()
	{
		TestGame game = Do(new TestGame(), "click Day1", "wait 1", "click ExecuteGetReward", "wait 1", "click CallLeftCallback", "wait 1");
		Open(game, 1, 1);
		Clear(game, 1, 1);
		Do(game, "click OpenFreeCoinsWindow", "wait 1", "click Spin", "wait 4", "click CallLeftCallback", "wait 1", "click OnCloseBtnTriggered", "wait 1");
		game.PlayerData.coins += 1500;
		Do(Do(game, "wait 1", "click OpenFreeCharacterWindow", "wait 1"), CrackTheEgg);
		Do(game, "click OnUseCharacter", "wait 1");
		BelviriaSavePlayer before = game.PlayerData;
		string used = before.usedCharacterID;
		int coins = before.coins, hints = before.hints;
		BelviriaSavePlayer after = game.Restart().PlayerData;
		Assert.Equal(new[] {coins, hints}, new[] {after.coins, after.hints});
		Assert.True(after.GetLevelSaveData("1", "1").finished && !after.GetLevelSaveData("1", "2").locked);
		Assert.True(after.GetCharacterData(used).owned && used != "bunny");
		Assert.Equal(used, after.usedCharacterID);
		Assert.True(after.dailyRewardData[0].claimed && after.daysAttended == 1);
		Assert.InRange(BelviriaCoinBonusTimer.core.timeElapsed, 43000f, 43199f);
	}
}

/*
 * Plays whole jobs through TestGame's player commands: each test boots a fresh game, clicks from
 * the main menu into a chapter level, and clears it by swiping the level's own hint data.
 * OpenLevel has to run before ClearLevel, because the swipes act on the board those clicks opened.
 * The second test then restarts on the same save folder to check that the reward and unlock were
 * persisted.
 */
using System.IO;
using UnityEngine;
using Xunit;

// one short test a job of the game, played through the start's own scenes with the player's commands
public class JobTests
{
	// from the main menu to a level's board
	static TestGame OpenLevel(TestGame game, int chapter, int level)
	{
		game.Do("click OnPlayButtonTriggered");
		game.Do("wait 1");
		game.Do("click Chapter" + chapter);
		game.Do("wait 1");
		game.Do("click Level" + level);
		game.Do("wait 2");
		return game;
	}
	
	// swipes a comma-separated hint: 0 up, 1 right, 2 down, 3 left
	static void Swipes(TestGame game, string hint)
	{
		string[] names = {"up", "right", "down", "left"};
		foreach(string step in hint.Split(','))
		{
			// Each step is an index into names, so a hint of "1,2" swipes right and then down; a
			// value outside 0 to 3 would throw.
			game.Do("swipe " + names[int.Parse(step)]);
			game.Do("wait 1");
		}
	}
	
	static void ClearLevel(TestGame game, int chapter, int level)
	{
		Swipes(game, BelviriaGameData.GetChapterData(chapter.ToString()).GetLevelData(level.ToString()).hintData);
		game.Do("wait 2");
	}
	
	[Fact]
	public void StartShowsTheMainMenuWithGameDataAndSave()
	{
		TestGame game = new TestGame();
		string screen = game.Look();
		Assert.Contains("scene MainMenu", screen);
		Assert.Contains("V 1.0.0", screen);
		Assert.Contains("[button] OnPlayButtonTriggered", screen);
		Assert.Equal(3, BelviriaGameData.allChapterData.Length);
		Assert.NotNull(game.PlayerData);
		Assert.False(BelviriaSceneCover.core.cover.gameObject.activeSelf);
	}
	
	[Fact]
	public void PlayingAChapterLevelPaysAndUnlocksTheNext()
	{
		TestGame game = new TestGame();
		game.PlayerData.coins = 1000;
		int coins = game.PlayerData.coins;
		OpenLevel(game, 1, 1);
		string board = game.Look();
		Assert.Contains("Chapter 1 / Level 1", board);
		Assert.Contains("TotalCoins: 1,000", board);
		ClearLevel(game, 1, 1);
		string screen = game.Look();
		Assert.Contains("Chapter 1 / Level 1 Completed", screen);
		Assert.Equal(coins + 250, game.PlayerData.coins);
		// levelSaveData is zero-based, so index 1 is level 2, which clearing level 1 unlocks, and
		// index 0 is the level just finished.
		Assert.False(game.PlayerData.GetChapterSaveData("1").levelSaveData[1].locked);
		
		game = game.Restart();
		Assert.Equal(coins + 250, game.PlayerData.coins);
		Assert.True(game.PlayerData.GetChapterSaveData("1").levelSaveData[0].finished);
	}
}

/*
 * Tests the rules the job tests rest on by calling the game's classes directly, with only a few
 * clicks. It covers the save (PlayerPrefs and the byte form), XML game data, the level server's
 * answers, the dialog stack, menus, daily reward days and the free reward timer. Progressed and
 * Progress work as a pair: one sets a spread of save fields on the live player, and the other
 * flattens them into one string, so two players compare in a single Equal. Tests that depend on
 * time write past dates with SaveDate before Restart, so the next start sees that time as having
 * passed.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// the rules the jobs rest on: the save, the game data, the server's answers, dialogs, daily rewards, the free reward timer
public class RuleTests
{
	/// <summary>
	/// These are the six PlayerPrefs keys for the last play time, in the day, month, year, hour,
	/// minute, second order that SaveDate fills. LastReward holds the same six for the last daily
	/// reward.
	/// </summary>
	const string LastPlayed = "lastDay lastMonth lastYear lastHour lastMinute lastSecond";
	const string LastReward = "lastRewardDay lastRewardMonth lastRewardYear lastRewardHour lastRewardMinutes lastRewardSeconds";
	
	// a saved date, under the keys the game writes it
	static void SaveDate(string keys, DateTime date)
	{
		string[] names = keys.Split(' ');
		// The i-th key gets the i-th value, so keys must name exactly six entries in this order; a
		// seventh name would index past values and throw.
		int[] values = {date.Day, date.Month, date.Year, date.Hour, date.Minute, date.Second};
		for(int i = 0; i < names.Length; i++)
			PlayerPrefs.SetInt(names[i], values[i]);
	}
	
	static void Play(TestGame game, params string[] commands)
	{
		foreach(string command in commands)
			game.Do(command);
	}
	
	// coins, hints, characters, chapters and levels (L locked, F finished, H hinted), the chapter shown
	static string Progress(BelviriaSavePlayer p)
	{
		// A progress string might read "1234 7 bunny+fox+ fox F:F,H L:L,L 2". Owned ids are joined
		// with "+" and no separator, then comes the selected id. Each chapter is its flags, a
		// colon and its levels' flags, and the selected chapter comes last.
		return p.coins + " " + p.hints + " " + string.Concat(p.characterDatas.Select(c => c.owned ? c.charID + "+" : "")) + " " + p.GetSelectedCharacterData().charID + " "
			+ string.Join(" ", p.chapterSaveData.Select(c => (c.locked ? "L" : "") + (c.finished ? "F" : "") + ":"
				+ string.Join(",", c.levelSaveData.Select(l => (l.locked ? "L" : "") + (l.finished ? "F" : "") + (l.usingHint ? "H" : ""))))) + " " + p.curSelectedChapter;
	}
	
	static BelviriaSavePlayer Progressed(TestGame game)
	{
		// The live player object is changed in place and returned, and nothing is saved here.
		// Callers must call SavePlayerData or serialize it themselves before any restart.
		BelviriaSavePlayer p = game.PlayerData;
		p.coins = 1234;
		p.hints = 7;
		p.GetNewCharacter("fox");
		p.SetSelectedCharacter("fox");
		p.UnlockChapter("2");
		p.UnlockLevel("2", "3");
		p.FinishLevel("1", "1");
		p.UsingHintAtLevel("1", "2");
		p.FinishChapter("1");
		p.curSelectedChapter = "2";
		return p;
	}
	
	[Fact]
	public void ProgressSavedInPrefsComesBackAfterARestart()
	{
		TestGame game = new TestGame();
		BelviriaSavePlayer p = Progressed(game);
		// Attendance and reward claims are not part of Progress, so they are set and checked
		// separately.
		p.daysAttended = 3;
		p.dailyRewardData[1].claimed = true;
		p.SavePlayerData();
		string saved = Progress(p);
		
		// Restart quits and boots on the same DataPath, so only what SavePlayerData wrote can come
		// back.
		p = game.Restart().PlayerData;
		Assert.Equal(saved, Progress(p));
		Assert.Equal("3 False True False", p.daysAttended + " " + p.dailyRewardData[0].claimed + " " + p.dailyRewardData[1].claimed + " " + p.dailyRewardData[2].claimed);
		
		// a saved character that the game no longer has: the rest loads, with the first character in use
		game.Do("quit");
		// After the quit, the save is edited directly with a character id the game lacks. A
		// TestGame built on the same DataPath keeps the running server and loads it. The assertion
		// expects the coins to survive while the used and selected character both become bunny.
		PlayerPrefs.SetString("usedCharacterID", "dragon");
		PlayerPrefs.Save();
		p = new TestGame(game.DataPath).PlayerData;
		Assert.Equal("1234 bunny bunny", p.coins + " " + p.usedCharacterID + " " + p.GetSelectedCharacterData().charID);
	}
	
	[Fact]
	public void ProgressSavedAsBytesLoadsIntoAnotherPlayer()
	{
		TestGame game = new TestGame();
		BelviriaSavePlayer p = Progressed(game);
		// The timer is started so the byte save carries its value. The reader then expects an int
		// of 3, then coins, then hints, then the float 600.
		BelviriaCoinBonusTimer.core.StartTimer(600);
		byte[] bytes = p.GetSaveDataByteArray();
		BelviriaByteSerializer reader = new BelviriaByteSerializer(bytes);
		Assert.Equal("3 1234 7 600", reader.DeserializeInt() + " " + reader.DeserializeInt() + " " + reader.DeserializeInt() + " " + reader.DeserializeFloat());
		
		BelviriaSavePlayer copy = new BelviriaSavePlayer();
		// The blank player is initialised before LoadPlayerData fills it from the bytes.
		copy.Init();
		copy.LoadPlayerData(bytes);
		Assert.Equal(Progress(p), Progress(copy));
		Assert.InRange(copy.lastCoinBonusElapsed, 598, 600);
	}
	
	[Fact]
	public void GameDataReadsCharactersAndLevelsFromXml()
	{
		// Each Character element becomes unit data. The Desc child supplies the description, so
		// the owl, which has none, prints an empty one (hence the double space). Booleans print as
		// True and False.
		BelviriaGameData.InitUnitData(new TextAsset("<Characters><Character id=\"cat\" name=\"Cat\" tilePack=\"cats\" price=\"300\" available=\"true\" comingSoon=\"false\" lockedByDefault=\"true\"><Desc value=\"Purrs.\"/></Character>"
			+ "<Character id=\"owl\" name=\"Owl\" tilePack=\"owls\" price=\"0\" available=\"false\" comingSoon=\"true\" lockedByDefault=\"false\"/></Characters>"));
		BelviriaUnitData cat = BelviriaGameData.GetUnitData("cat"), owl = BelviriaGameData.GetUnitData("owl");
		Assert.Equal("Cat cats Purrs. 300 True False True", cat.unitName + " " + cat.tilePack + " " + cat.unitDescription + " " + cat.price + " " + cat.available + " " + cat.comingSoon + " " + cat.lockedByDefault);
		Assert.Equal("Owl  False True", owl.unitName + " " + owl.unitDescription + " " + owl.available + " " + owl.comingSoon);
		// An unknown id returns a data object whose unitID is null, not null itself, so callers
		// have to check the id.
		Assert.Null(BelviriaGameData.GetUnitData("dog").unitID);
		
		// The tabs and newlines inside LevelData and ObjectData do not reach the stored strings:
		// the expected "1,1~1,0" has the rows joined with no whitespace.
		BelviriaGameData.InitChapterLevelData(new TextAsset("<GameLevels><Chapter id=\"4\" desc=\"Cave\" comingSoon=\"true\" purchasable=\"true\" price=\"900\" chapterToUnlock=\"3\">"
			+ "<Level id=\"1\" ortoSize=\"4.5\" hint=\"1,2\"><LevelData>\n\t1,1~\n\t1,0\n</LevelData><ObjectData>\n\t3,0~\n\t0,1\n</ObjectData></Level>"
			+ "<Level id=\"2\" ortoSize=\"7\" hint=\"0\"><LevelData>1</LevelData><ObjectData>3</ObjectData></Level></Chapter></GameLevels>"));
		BelviriaChapterData chapter = BelviriaGameData.GetChapterData("4");
		Assert.Equal("Cave True True 900 3 2", chapter.chapterDescription + " " + chapter.comingSoon + " " + chapter.purchasable + " " + chapter.price + " " + chapter.chapterToUnlock + " " + chapter.levelData.Length);
		BelviriaLevelData level = chapter.GetLevelData("1");
		Assert.Equal("4.5 1,2 1,1~1,0 3,0~0,1", level.levelOrtoSize + " " + level.hintData + " " + level.levelData + " " + level.objectData);
		Assert.Equal("7", chapter.GetLevelData("2").levelOrtoSize.ToString());
		// A missing level also returns an object with a null id. Chapter 1 is missing because
		// loading this XML replaced the data with chapter 4 alone.
		Assert.Null(chapter.GetLevelData("3").levelID);
		Assert.Null(BelviriaGameData.GetChapterData("1").chapterID);
		
		// on a device whose decimal separator is a comma
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		BelviriaGameData.InitChapterLevelData(new TextAsset("<GameLevels><Chapter id=\"5\" desc=\"\" comingSoon=\"false\" purchasable=\"false\" price=\"0\" chapterToUnlock=\"0\">"
			+ "<Level id=\"1\" ortoSize=\"6.5\" hint=\"1\"><LevelData>1</LevelData><ObjectData>3</ObjectData></Level></Chapter></GameLevels>"));
		// The culture is put back before the assertion, so a failure cannot leave the rest of the
		// process on de-DE.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal(6.5f, BelviriaGameData.GetChapterData("5").GetLevelData("1").levelOrtoSize);
	}
	
	// sends a request and waits for the connector's callback
	static BelviriaXML Ask(TestGame game, ref Action<BelviriaXML> finish, Action send)
	{
		BelviriaXML answer = null;
		// The handler is added through ref, so += and -= change the connector's own event field.
		// It is added before send, so a callback raised during send is still caught.
		Action<BelviriaXML> take = xml => answer = xml;
		finish += take;
		send();
		// Until runs frames until the callback fires and fails with "timed out" after its default
		// five seconds.
		game.Until(() => answer != null);
		// The handler is removed so that a later Ask on the same event does not also write into
		// this answer.
		finish -= take;
		return answer;
	}
	
	// the answer as the game's callers read it: the Data node's error, then the attributes of each Level
	static string Read(BelviriaXML xml, params string[] names)
	{
		// Only the first Data node is read. With no names the result is the error code alone, and
		// one Level with likes 1 and error 0 reads "0 1".
		BelviriaXMLNode data = new BelviriaXMLNode(xml.SelectNodes("Data")[0]);
		string text = data.GetAttributes("error");
		for(int i = 0; i < data.GetChildNodesLength(); i++)
		{
			BelviriaXMLNode level = new BelviriaXMLNode(data.ChildNodes()[i]);
			if(level.Name == "Level")
				text += string.Concat(names.Select(name => " " + level.GetAttributes(name)));
		}
		return text;
	}
	
	[Fact]
	public void ServerAnswersAsTheConnectorsCallersReadThem()
	{
		TestGame game = new TestGame();
		// A second connector is added and a frame is run, and core must still be the first
		// instance, so the extra component does not replace it.
		BelviriaServiceCenter.core.Connect();
		BelviriaMysqlConnector c = BelviriaMysqlConnector.core;
		new GameObject("Connector").AddComponent<BelviriaMysqlConnector>();
		game.Do("wait 0.1");
		Assert.Same(c, BelviriaMysqlConnector.core);
		Assert.Equal("0", Read(Ask(game, ref c.OnSubmitLevelFinish, () => c.PostLevelToServer("Meadow", "1,1~1,1:3,1~0,0:1:4", 2))));
		// The result is split on spaces, so index 0 is the error and indexes 1 to 4 are name,
		// slot, likes and id. A level name containing a space would shift the id out of index 4.
		string[] listed = Read(Ask(game, ref c.OnGetLevelFinish, () => c.GetLevelFromServer(false)), "level_name", "slot_index", "likes", "level_id").Split(' ');
		Assert.Equal("0 Meadow 2 0", string.Join(" ", listed.Take(4)));
		int id = int.Parse(listed[4]);
		
		Assert.Equal("0", Read(Ask(game, ref c.OnLikeLevelFinish, () => c.PostLikeLevel(id))));
		Assert.Equal("0 1", Read(Ask(game, ref c.OnGetLevelFinish, () => c.GetLevelFromServer(false)), "likes"));
		Assert.Equal("0", Read(Ask(game, ref c.OnDeleteLevelFinish, () => c.DeleteLevel(2, id))));
		Assert.Equal("0", Read(Ask(game, ref c.OnGetLevelFinish, () => c.GetLevelFromServer(false)), "level_name"));
		// After the delete, liking the same id answers 2, and a listing with true answers 1. These
		// lines check only the codes.
		Assert.Equal("2", Read(Ask(game, ref c.OnLikeLevelFinish, () => c.PostLikeLevel(id))));
		Assert.Equal("1", Read(Ask(game, ref c.OnGetLevelFinish, () => c.GetLevelFromServer(true))));
	}
	
	[Fact]
	public void BackKeyAnswersOnlyTheTopDialog()
	{
		TestGame game = new TestGame();
		BelviriaDialogController dialogs = BelviriaDialogController.core;
		string answers = "";
		// Dialogs stack with the newest on top. Escape on the OK_Cancel question runs its right
		// callback, and on the OK notice it runs the left one.
		dialogs.AddDialog(DIALOG_TYPE.NOTIF, "", "A notice", BelviriaDialogController.Submit.OK, () => answers += "notice-left ", () => answers += "notice-right ");
		dialogs.AddDialog(DIALOG_TYPE.INGAME, "", "A question", BelviriaDialogController.Submit.OK_Cancel, () => answers += "question-left ", () => answers += "question-right ");
		Assert.Equal("A question", TestGame.TopDialog.messageText.text);
		
		game.Do("key escape");
		Assert.Equal("question-right ", answers);
		Assert.Equal("A notice", TestGame.TopDialog.messageText.text);
		Assert.DoesNotContain("A question", game.Look());
		game.Do("key escape");
		Assert.Equal("question-right notice-left ", answers);
		Assert.Equal(0, dialogs.GetDialogLength());
		
		dialogs.AddDialog(DIALOG_TYPE.NOTIF, "", "A notice", BelviriaDialogController.Submit.OK);
		dialogs.AddDialog(DIALOG_TYPE.INGAME, "", "A question", BelviriaDialogController.Submit.OK_Cancel);
		// RemoveAllDialog empties the stack, so no top dialog remains and nothing is left on
		// screen.
		dialogs.RemoveAllDialog();
		Assert.Null(TestGame.TopDialog);
		Assert.DoesNotContain("A notice", game.Look());
	}
	
	[Fact]
	public void MenusShowBackOnlyTheScreenTheyHid()
	{
		TestGame game = new TestGame();
		// The daily rewards window is closed first, then Play opens the chapters, which hide the
		// main panel.
		Play(game, "click Deactivate", "wait 1", "click OnPlayButtonTriggered", "wait 1");
		GameObject main = MainMenu.core.mainPanel.gameObject;
		// the store, opened over the chapters without a screen of its own to hide
		MainMenu.core.iaMenu.Activate(null, true);
		Play(game, "wait 1", "click Deactivate", "wait 1");
		Assert.False(main.activeSelf);
		Play(game, "click Deactivate", "wait 1");
		Assert.True(main.activeSelf);
		
		// a menu without panels hides and shows its screen at once and frees the back key
		BelviriaMenu bare = new GameObject("Bare").AddComponent<BelviriaMenu>();
		bare.Activate(main);
		Assert.False(main.activeSelf || BelviriaMenu.freezeEscapeBtn);
		bare.Deactivate();
		Assert.True(main.activeSelf && !bare.gameObject.activeSelf && !BelviriaMenu.freezeEscapeBtn);
	}
	
	[Fact]
	public void DailyRewardDaysCountOnePerDayAndWrapAfterTheSeventh()
	{
		TestGame game = new TestGame();
		Assert.Equal(1, game.PlayerData.daysAttended);
		// One day and one minute ago is just over a day, so the next start counts day 2.
		SaveDate(LastReward, DateTime.Now.AddDays(-1).AddMinutes(-1));
		game = game.Restart();
		Assert.Equal(2, game.PlayerData.daysAttended);
		Assert.Contains("Days Attended : 2 Day(s)", game.Look());
		
		// Day 7 with all seven rewards claimed, plus another day, wraps attendance to 1 and clears
		// every claim.
		PlayerPrefs.SetInt("daysAttended", 7);
		for(int day = 1; day <= 7; day++)
			PlayerPrefs.SetInt("day" + day + "Reward", 1);
		SaveDate(LastReward, DateTime.Now.AddDays(-1).AddMinutes(-1));
		game = game.Restart();
		Assert.Equal(1, game.PlayerData.daysAttended);
		Assert.DoesNotContain(game.PlayerData.dailyRewardData, day => day.claimed);
	}
	
	[Fact]
	public void FreeRewardCountdownRunsWithFramesAndSurvivesARestart()
	{
		TestGame game = new TestGame();
		Play(game, "click OnPlayButtonTriggered", "wait 1", "click Chapter1", "wait 1", "click Level1", "wait 2",
			"swipe right", "wait 1", "swipe down", "wait 1", "swipe left", "wait 3");
		// 3725 seconds is 1 h 2 min 5 s. After a second and a half of frames the label reads
		// 01:02:04 and the button is off.
		BelviriaCoinBonusTimer.core.StartTimer(3725);
		game.Do("wait 1.5");
		Assert.Contains("[button] OpenFreeCoinsWindow \"Free Rewards <color='#68ECFFFF'>(01:02:04)</color>\" [off]\n", game.Look());
		// A one-second timer runs out inside the wait, resetting timeElapsed to 0 and turning the
		// label back to plain text.
		BelviriaCoinBonusTimer.core.StartTimer(1);
		game.Do("wait 1.5");
		Assert.Equal(0f, BelviriaCoinBonusTimer.core.timeElapsed);
		Assert.Contains("[button] OpenFreeCoinsWindow \"Free Rewards\"\n", game.Look());
		
		BelviriaCoinBonusTimer.core.StartTimer(5000);
		game.PlayerData.SavePlayerData();
		// The last play is set an hour back, so 5000 saved seconds less 3600 gives 1400. The lower
		// bound leaves room for the frames the restart itself runs.
		SaveDate(LastPlayed, DateTime.Now.AddHours(-1));
		game = game.Restart();
		Assert.InRange(BelviriaCoinBonusTimer.core.timeElapsed, 1390, 1400);
	}
}

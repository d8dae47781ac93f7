/*
 * Holds one player's progress, currency, character ownership, chapter and level lock state and
 * daily reward state, and moves it to and from Unity PlayerPrefs through BelviriaSavePref or to
 * and from a byte array through BelviriaByteSerializer. Init builds default data sized from
 * BelviriaGameData.allUnitData and allChapterData, and must run before either LoadPlayerData
 * overload, since both write into those arrays by position rather than creating them. PlayerPrefs
 * keys are built from unit, chapter and level IDs, while the byte form relies only on field order,
 * which GetSaveDataByteArray and LoadPlayerData(byte[]) must keep identical. In developer mode
 * saving is skipped and loading ends by opening every chapter and level with large coin and hint
 * counts.
 */
using UnityEngine;

public class BelviriaSavePlayer
{
	/// <summary>
	/// Per-chapter progress, matched to BelviriaGameData.allChapterData by array position when
	/// saving and loading; levelSaveData follows that chapter's levelData order the same way.
	/// </summary>
	public struct ChapterSaveData
	{
		public string id;
		public bool locked;
		public bool finished;
		public LevelSaveData[] levelSaveData;
	}
	
    /// <summary>
    /// Per-level flags; being a struct, any value returned by a getter is a copy detached from the
    /// stored array.
    /// </summary>
    public struct LevelSaveData
	{
		public string id;
		public bool locked;
		public bool finished;
		public bool usingHint;
	}
	
	/// <summary>
	/// The id doubles as the PlayerPrefs key for the claimed flag, for example day1Reward.
	/// </summary>
	public struct DailyRewardData
	{
		public string id;
		public bool claimed;
	}
	
	public int slotIndex;
	public string playerName;
	/// <summary>
	/// These initializers are overwritten by SetInitialData, which sets coins to 0.
	/// </summary>
	public int coins = 100;
    public int hints = 2;
    public int energy = 5;
	public string usedCharacterID;
	public BelviriaSaveCharacter[] characterDatas;
	public ChapterSaveData[] chapterSaveData;
	public DailyRewardData[] dailyRewardData;
	
	public string curSelectedChapter;
	public string currentLanguage;
	
	/// <summary>
	/// Seconds value for the coin bonus timer; after a load it holds the saved timer value less the
	/// time spent away, floored at 0.
	/// </summary>
	public float lastCoinBonusElapsed;
    /// <summary>
    /// Set on load to the time since the last daily reward stamp and used to decide
    /// IsNewDayDetected.
    /// </summary>
    public System.TimeSpan currentSessionTimeSpan;
	
	/// <summary>
	/// Local date and time, to the second, of the last daily reward stamp, written by
	/// ReInitializeDailyRewardDates.
	/// </summary>
	public int lastRewardDay;
	public int lastRewardMonth;
	public int lastRewardYear;
	public int lastRewardHour;
	public int lastRewardMinutes;
	public int lastRewardSeconds;
	public bool IsDailyRewardInited = false;
	public int daysAttended = 0;
	public bool IsNewDayDetected;
	
    /// <summary>
    /// Only SetSelectedCharacterData assigns this, and the same call sets usedCharacterID from it.
    /// </summary>
    private BelviriaSaveCharacter curCharacterData;
	/// <summary>
	/// Start of the current play-time interval; SaveTotalTime adds the time since it to
	/// totalPlayTime and then moves it to now.
	/// </summary>
	private System.DateTime loginTime;
	
	public int totalPlay;
	public bool premiumUser;
	public int totalBuyCharacter;
    public int totalBuyPremium;
    public int totalCoinSpend;
	public int totalHintSpend;
	public int totalCompletedChapterLevel;
	public int totalCompletedCreationLevel;
	public float totalPlayTime;
	
	public bool alreadyRated;

    public BelviriaSavePlayer()
    {
	}
	
	/// <summary>
	/// Must run before LoadPlayerData, which only overwrites entries of the arrays built here.
	/// </summary>
	public void Init()
	{
        SetInitialData();
        loginTime = System.DateTime.Now;
	}
	
	/// <summary>
	/// Resets everything to a new-player state; it reads index 0 of allUnitData and allChapterData,
	/// so both must be non-empty.
	/// </summary>
	public void SetInitialData()
	{
        InitCharacterData();
		
        int count = 0;
		
        coins = 0;
		energy = 5;
        hints = 2;
		currentLanguage = "en";
		premiumUser = false;
		alreadyRated = false;
		
		lastCoinBonusElapsed = 0;
		
		count = characterDatas.Length;
		for(int i = 0; i < count; i++)
		{
		    // Only the first character is owned at start, and it becomes the selected one.
		    characterDatas[i].owned = i == 0;
		}
		SetSelectedCharacterData(characterDatas[0]);
		// The first chapter is selected, matching the only chapter left unlocked below.
		curSelectedChapter = BelviriaGameData.allChapterData[0].chapterID;
		
		count = BelviriaGameData.allChapterData.Length;
		chapterSaveData = new ChapterSaveData[count];
		for(int i = 0; i < count; i++)
		{
			BelviriaChapterData tmpChapterData = BelviriaGameData.allChapterData[i];
			int levelDataCount = tmpChapterData.levelData.Length;
			
			chapterSaveData[i] = new ChapterSaveData();
			chapterSaveData[i].id = tmpChapterData.chapterID;
			// Only the first chapter, and within every chapter only the first level, start
			// unlocked; with 3 chapters of 4 levels, 3 levels are unlocked but only chapter 0
			// itself is open.
			chapterSaveData[i].locked = i != 0;
			chapterSaveData[i].levelSaveData = new LevelSaveData[levelDataCount];
			for(int j = 0; j < levelDataCount; j++)
			{
				BelviriaLevelData tmpLevelData = tmpChapterData.levelData[j];
				chapterSaveData[i].levelSaveData[j] = new LevelSaveData();
				chapterSaveData[i].levelSaveData[j].id = tmpLevelData.levelID;
				chapterSaveData[i].levelSaveData[j].locked = j != 0;
			}
		}
		
		dailyRewardData = new DailyRewardData[BelviriaGameDailyRewards.MAX_DAYS];
		
		for(int i = 0; i < BelviriaGameDailyRewards.MAX_DAYS; i++)
		{
			dailyRewardData[i] = new DailyRewardData();
			// IDs run day1Reward to dayNReward for N = MAX_DAYS; they are the PlayerPrefs keys for
			// each claimed flag, so a different format would not find earlier saved claims.
			dailyRewardData[i].id = "day" + (i + 1) + "Reward";
			dailyRewardData[i].claimed = false;
		}

        // Applied last so the developer values replace the defaults just set.
        if (BelviriaGameConfig.DeveloperMode)
        {
            SetFakeBaseData();
        }
	}
	
    /// <summary>
    /// Raises coins and hints to 999999 and clears every chapter and level lock; it works on the
    /// arrays already built, so it must follow SetInitialData or a load.
    /// </summary>
    private void SetFakeBaseData()
    {
		int count = 0;
		
		if (BelviriaGameData.showLogs)
        {
            Debug.Log("CAUTION : FAKE PLAYER BASE DATA INITIALIZED !!");
        }

        coins = 999999;
        energy = 5;
        hints = 999999;
		currentLanguage = "en";
		
		count = characterDatas.Length;
		for(int i = 0; i < count; i++)
		{
		}
		
		count = chapterSaveData.Length;
		for(int i = 0; i < count; i++)
		{
			chapterSaveData[i].locked = false;
			int levelDataCount = chapterSaveData[i].levelSaveData.Length;
			for(int j = 0; j < levelDataCount; j++)
			{
				chapterSaveData[i].levelSaveData[j].locked = false;
			}
		}
    }

    /// <summary>
    /// Builds one save entry per unit in allUnitData order; because the new array starts all null,
    /// AddNewCharacterSaveData places entry i in slot i.
    /// </summary>
    void InitCharacterData()
	{
        int characterDataCount = BelviriaGameData.allUnitData.Length;
        characterDatas = new BelviriaSaveCharacter[characterDataCount];

        for (int i = 0; i < characterDataCount; i++)
        {
            var newSaveData = new BelviriaSaveCharacter();
            newSaveData.charIndex = i;
            newSaveData.charID = BelviriaGameData.allUnitData[i].unitID;
            newSaveData.SetInitialData();
            AddNewCharacterSaveData(newSaveData);
        }
	}
	
	public bool IsDailyRewardInitalize()
	{
		return IsDailyRewardInited;
	}
	
	/// <summary>
	/// Starts attendance at day 1, stamps the current time and persists through SavePlayerData,
	/// which writes nothing in developer mode. IsNewDayDetected ends false because
	/// ReInitializeDailyRewardDates clears it after it is set here.
	/// </summary>
	public void InitializeDailyRewards()
	{
    	IsDailyRewardInited = true;
    	
    	daysAttended = 1;
    	IsNewDayDetected = true;
    	ReInitializeDailyRewardDates();
    	
    	SavePlayerData();
    }
    
    /// <summary>
    /// Stamps the reward time with the current local time and clears IsNewDayDetected; it does not
    /// save.
    /// </summary>
    public void ReInitializeDailyRewardDates()
    {
    	System.DateTime now = System.DateTime.Now;
    	lastRewardDay = now.Day;
		lastRewardMonth = now.Month;
		lastRewardYear = now.Year;
		lastRewardHour = now.Hour;
		lastRewardMinutes = now.Minute;
		lastRewardSeconds = now.Second;
		
		IsNewDayDetected = false;
    }
    
    /// <summary>
    /// Clears claimed flags in memory only; SavePlayerData is needed to persist them.
    /// </summary>
    public void ResetAllDailyRewards()
    {
    	for(int i = 0, iLen = dailyRewardData.Length; i < iLen; i++)
    	{
    		dailyRewardData[i].claimed = false;
    	}
    }
    
    /// <summary>
    /// Scans only the first daysAttended rewards, so daysAttended must not exceed
    /// dailyRewardData.Length; with daysAttended 3 and days 1 and 2 claimed, day 3 makes it return
    /// true.
    /// </summary>
    public bool IsThereAnyUnclaimedRewards()
    {
    	for(int i = 0; i < daysAttended; i++)
    	{
    		if(!dailyRewardData[i].claimed)
    		{
    			return true;
    		}
    	}
    	return false;
    }
	
	/// <summary>
	/// Writes every field to PlayerPrefs under fixed or ID-derived keys, flushes with
	/// PlayerPrefs.Save, then reports the owned-character count as a leaderboard score. Developer
	/// mode returns before anything is written.
	/// </summary>
	public void SavePlayerData()
	{
        if (BelviriaGameConfig.DeveloperMode)
        {
            return;
        }
        // The cf key marks that a save exists; LoadPlayerData reads nothing from PlayerPrefs
        // without it.
        BelviriaSavePref.Save("cf", 1);
		BelviriaSavePref.Save("coins", coins);
		BelviriaSavePref.Save("hints", hints);
		// Saves the live timer value from BelviriaCoinBonusTimer, not the lastCoinBonusElapsed
		// field.
		BelviriaSavePref.Save("lastCoinBonusElapsed", BelviriaCoinBonusTimer.core.timeElapsed, true);
		
		BelviriaSavePref.Save("totalPlay", totalPlay);
		BelviriaSavePref.Save("premiumUser", premiumUser);
        BelviriaSavePref.Save("totalBuyCharacter", totalBuyCharacter);
        BelviriaSavePref.Save("totalBuyPremium", totalBuyPremium);
        BelviriaSavePref.Save("totalCoinSpend", totalCoinSpend);
		BelviriaSavePref.Save("totalHintSpend", totalHintSpend);
		BelviriaSavePref.Save("totalCompletedChapterLevel", totalCompletedChapterLevel);
        BelviriaSavePref.Save("totalCompletedCreationLevel", totalCompletedCreationLevel);
		
        BelviriaSavePref.Save("alreadyRated", alreadyRated);
		
		// Save time is stored as separate local components; LoadPlayerData rebuilds a DateTime
		// from them to measure time away.
		System.DateTime now = System.DateTime.Now;
		BelviriaSavePref.Save("lastDay", now.Day);
		BelviriaSavePref.Save("lastMonth", now.Month);
		BelviriaSavePref.Save("lastYear", now.Year);
		BelviriaSavePref.Save("lastHour", now.Hour);
		BelviriaSavePref.Save("lastMinute", now.Minute);
		BelviriaSavePref.Save("lastSecond", now.Second);

        // Ownership is keyed by unit ID but read from characterDatas by position, so that array
        // must stay in allUnitData order.
        int unitCount = BelviriaGameData.allUnitData.Length;
        for (int i = 0; i < unitCount; i++)
        {
            string unitID = BelviriaGameData.allUnitData[i].unitID;
            BelviriaSavePref.Save(unitID + "_owned", characterDatas[i].owned);
        }
        
        int chapterCount = BelviriaGameData.allChapterData.Length;
		for(int i = 0; i < chapterCount; i++)
		{
			// Keys look like chapter<chapterID>_locked and chapter<chapterID>_<levelID>_finished;
			// levels are read by position from allChapterData, so the save arrays must match its
			// shape.
			string tmpChapterID = "chapter" + BelviriaGameData.allChapterData[i].chapterID;
			BelviriaSavePref.Save(tmpChapterID + "_locked", chapterSaveData[i].locked);
			
			int levelCount = BelviriaGameData.allChapterData[i].levelData.Length;
			for(int j = 0; j < levelCount; j++)
			{
				string tmpLevelID = tmpChapterID + "_" + BelviriaGameData.allChapterData[i].levelData[j].levelID;
				
				BelviriaSavePref.Save(tmpLevelID + "_locked", chapterSaveData[i].levelSaveData[j].locked);
				BelviriaSavePref.Save(tmpLevelID + "_finished", chapterSaveData[i].levelSaveData[j].finished);
				BelviriaSavePref.Save(tmpLevelID + "_usingHint", chapterSaveData[i].levelSaveData[j].usingHint);
			}
			
			BelviriaSavePref.Save(tmpChapterID + "_finished", chapterSaveData[i].finished);
		}
		
		BelviriaSavePref.Save("usedCharacterID", GetSelectedCharacterData().charID);
		BelviriaSavePref.Save("curSelectedChapter", curSelectedChapter);
		
		// SaveTotalTime adds the session time since loginTime and restarts the interval, so
		// repeated saves do not count the same seconds twice.
		SaveTotalTime();
		
		SaveLanguage();
		
		BelviriaSavePref.Save("IsDailyRewardInited", IsDailyRewardInited);
		BelviriaSavePref.Save("daysAttended", daysAttended);
		
		BelviriaSavePref.Save("lastRewardDay", lastRewardDay);
		BelviriaSavePref.Save("lastRewardMonth", lastRewardMonth);
		BelviriaSavePref.Save("lastRewardYear", lastRewardYear);
		BelviriaSavePref.Save("lastRewardHour", lastRewardHour);
		BelviriaSavePref.Save("lastRewardMinutes", lastRewardMinutes);
		BelviriaSavePref.Save("lastRewardSeconds", lastRewardSeconds);
		
		for(int i = 0, iLen = dailyRewardData.Length; i < iLen; i++)
		{
			BelviriaSavePref.Save(dailyRewardData[i].id, dailyRewardData[i].claimed);
		}
		
        // Flushes the PlayerPrefs writes above to storage.
        PlayerPrefs.Save();

        // The score sent is the number of owned characters, not coins or progress.
        BelviriaServiceCenter.core.SubmitScore(GetTotalOwnedCharacter(), "LEADERBOARD_ID_PLACEHOLDER");
		
		if(BelviriaGameData.showLogs)
		{
			Debug.Log("Save Player Data Complete!!");
		}
	}
    
	/// <summary>
	/// Writes a fixed-order binary snapshot led by the format number 3; LoadPlayerData(byte[])
	/// reads fields back in exactly this order, so any new field must go into both at the same
	/// position. Language and daily reward data are not part of this form.
	/// </summary>
	public byte[] GetSaveDataByteArray()
	{
		BelviriaByteSerializer tmpSerializer = new BelviriaByteSerializer();
		tmpSerializer.Serialize(3);
        tmpSerializer.Serialize(coins);
        tmpSerializer.Serialize(hints);
        tmpSerializer.Serialize(BelviriaCoinBonusTimer.core.timeElapsed);
		
		tmpSerializer.Serialize(totalPlay);
		tmpSerializer.Serialize(premiumUser);
        tmpSerializer.Serialize(totalBuyCharacter);
        tmpSerializer.Serialize(totalBuyPremium);
        tmpSerializer.Serialize(totalCoinSpend);
        tmpSerializer.Serialize(totalHintSpend);
		tmpSerializer.Serialize(totalCompletedChapterLevel);
        tmpSerializer.Serialize(totalCompletedCreationLevel);
		
        tmpSerializer.Serialize(alreadyRated);
		
		// As with PlayerPrefs saves, the capture time lets the loader subtract time away from the
		// coin timer.
		System.DateTime now = System.DateTime.Now;
		tmpSerializer.Serialize(now.Day);
		tmpSerializer.Serialize(now.Month);
		tmpSerializer.Serialize(now.Year);
		tmpSerializer.Serialize(now.Hour);
		tmpSerializer.Serialize(now.Minute);
		tmpSerializer.Serialize(now.Second);
		
        int unitCount = BelviriaGameData.allUnitData.Length;
        for (int i = 0; i < unitCount; i++)
        {
			tmpSerializer.Serialize(characterDatas[i].owned);
		}
		
		int chapterCount = BelviriaGameData.allChapterData.Length;
		for(int i = 0; i < chapterCount; i++)
		{
			tmpSerializer.Serialize(chapterSaveData[i].locked);
			
			int levelCount = BelviriaGameData.allChapterData[i].levelData.Length;
			for(int j = 0; j < levelCount; j++)
			{
				tmpSerializer.Serialize(chapterSaveData[i].levelSaveData[j].locked);
				tmpSerializer.Serialize(chapterSaveData[i].levelSaveData[j].finished);
				tmpSerializer.Serialize(chapterSaveData[i].levelSaveData[j].usingHint);
			}
			
			tmpSerializer.Serialize(chapterSaveData[i].finished);
		}
		
		tmpSerializer.Serialize(GetSelectedCharacterData().charID);
		tmpSerializer.Serialize(curSelectedChapter);
		tmpSerializer.Serialize(totalPlayTime);
		
		return tmpSerializer.ByteArray;
	}
	
	/// <summary>
	/// Fills the arrays made by Init from PlayerPrefs; if the cf marker is absent nothing is read,
	/// though developer mode still applies its override at the end.
	/// </summary>
	public void LoadPlayerData()
	{
        if (BelviriaSavePref.HasKey("cf"))
        {
			coins = BelviriaSavePref.LoadInt("coins");
			hints = BelviriaSavePref.LoadInt("hints");
			
			int tmpDay = BelviriaSavePref.LoadInt("lastDay");
			int tmpMonth = BelviriaSavePref.LoadInt("lastMonth");
			int tmpYear = BelviriaSavePref.LoadInt("lastYear");
			int tmpHour = BelviriaSavePref.LoadInt("lastHour");
			int tmpMinute = BelviriaSavePref.LoadInt("lastMinute");
			int tmpSecond = BelviriaSavePref.LoadInt("lastSecond");
			// cf and these date components are written together by SavePlayerData, so they are
			// present whenever this branch runs.
			System.DateTime lastConnectDateTime = new System.DateTime(tmpYear, tmpMonth, tmpDay, tmpHour, tmpMinute, tmpSecond);
			System.DateTime nowDateTime = System.DateTime.Now;
			float elapsedSeconds = (float)nowDateTime.Subtract(lastConnectDateTime).TotalSeconds;
			
			lastCoinBonusElapsed = BelviriaSavePref.LoadFloat("lastCoinBonusElapsed");
			
            // The two steps net out to saved value minus time away: with a saved 300 and 120
            // seconds away, elapsedSeconds becomes 120 + R - 300, and R minus that is 180, for any
            // COIN_BONUS_REPLENISH_TIME R. The result is cut to whole seconds and floored at 0.
            elapsedSeconds += BelviriaGameData.COIN_BONUS_REPLENISH_TIME - lastCoinBonusElapsed;
			
            int currentLastElapsed = (int)((BelviriaGameData.COIN_BONUS_REPLENISH_TIME) - elapsedSeconds);

            if (currentLastElapsed < 0)
            {
                currentLastElapsed = 0;
            }
			lastCoinBonusElapsed = currentLastElapsed;
				
			totalPlay = BelviriaSavePref.LoadInt("totalPlay");
			premiumUser = BelviriaSavePref.LoadBool("premiumUser");
            totalBuyCharacter = BelviriaSavePref.LoadInt("totalBuyCharacter");
            totalBuyPremium = BelviriaSavePref.LoadInt("totalBuyPremium");
            totalCoinSpend = BelviriaSavePref.LoadInt("totalCoinSpend");
            totalHintSpend = BelviriaSavePref.LoadInt("totalHintSpend");
			totalCompletedChapterLevel = BelviriaSavePref.LoadInt("totalCompletedChapterLevel");
            totalCompletedCreationLevel = BelviriaSavePref.LoadInt("totalCompletedCreationLevel");
			alreadyRated = BelviriaSavePref.LoadBool("alreadyRated");
			
			int unitCount = BelviriaGameData.allUnitData.Length;
			for (int i = 0; i < unitCount; i++)
			{
				string unitID = BelviriaGameData.allUnitData[i].unitID;
				// A missing key leaves the default from SetInitialData, so units without a stored
				// entry keep their default ownership.
				if (BelviriaSavePref.HasKey(unitID + "_owned"))
				{
					characterDatas[i].owned = BelviriaSavePref.LoadBool(unitID + "_owned");
				}
			}
			
			int chapterCount = BelviriaGameData.allChapterData.Length;
			for(int i = 0; i < chapterCount; i++)
			{
				string tmpChapterID = "chapter" + BelviriaGameData.allChapterData[i].chapterID;
				// Level keys are read only when the chapter's lock key exists; the chapter's
				// finished key is checked separately.
				if(BelviriaSavePref.HasKey(tmpChapterID + "_locked"))
				{
					chapterSaveData[i].locked = BelviriaSavePref.LoadBool(tmpChapterID + "_locked");
					int levelCount = BelviriaGameData.allChapterData[i].levelData.Length;
					for(int j = 0; j < levelCount; j++)
					{
						string tmpLevelID = tmpChapterID + "_" + BelviriaGameData.allChapterData[i].levelData[j].levelID;
					
						if(BelviriaSavePref.HasKey(tmpLevelID + "_locked"))
						{
							chapterSaveData[i].levelSaveData[j].locked = BelviriaSavePref.LoadBool(tmpLevelID + "_locked");
						}
						if(BelviriaSavePref.HasKey(tmpLevelID + "_finished"))
						{
							chapterSaveData[i].levelSaveData[j].finished = BelviriaSavePref.LoadBool(tmpLevelID + "_finished");
						}
						if(BelviriaSavePref.HasKey(tmpLevelID + "_usingHint"))
						{
							chapterSaveData[i].levelSaveData[j].usingHint = BelviriaSavePref.LoadBool(tmpLevelID + "_usingHint");
						}
					}
				}
				if(BelviriaSavePref.HasKey(tmpChapterID + "_finished"))
				{
					chapterSaveData[i].finished = BelviriaSavePref.LoadBool(tmpChapterID + "_finished");
				}
			}
			
			usedCharacterID = BelviriaSavePref.LoadString("usedCharacterID");
			// curSelectedChapter and totalPlayTime keep their current values when their keys are
			// missing.
			if(BelviriaSavePref.HasKey("curSelectedChapter")) curSelectedChapter = BelviriaSavePref.LoadString("curSelectedChapter");
			if(BelviriaSavePref.HasKey("totalPlayTime")) totalPlayTime = BelviriaSavePref.LoadFloat("totalPlayTime");
			
			currentLanguage = BelviriaSavePref.LoadString("currentLanguage");
		
			// Daily reward state is read only if it was ever saved; otherwise the defaults from
			// SetInitialData stay.
			if(BelviriaSavePref.HasKey("IsDailyRewardInited"))
			{
				IsDailyRewardInited = BelviriaSavePref.LoadBool("IsDailyRewardInited");
				daysAttended = BelviriaSavePref.LoadInt("daysAttended");
				
				lastRewardDay = BelviriaSavePref.LoadInt("lastRewardDay");
				lastRewardMonth = BelviriaSavePref.LoadInt("lastRewardMonth");
				lastRewardYear = BelviriaSavePref.LoadInt("lastRewardYear");
				lastRewardHour = BelviriaSavePref.LoadInt("lastRewardHour");
				lastRewardMinutes = BelviriaSavePref.LoadInt("lastRewardMinutes");
				lastRewardSeconds = BelviriaSavePref.LoadInt("lastRewardSeconds");
				
				currentSessionTimeSpan = GetNextRewardTimeSpan();
				// TimeSpan.Days counts whole 24-hour periods, so this needs a full day since the
				// stamp rather than a calendar change: 20:00 to 19:00 the next day is 23 hours and
				// gives false.
				if(currentSessionTimeSpan.Days >= 1)
				{
					IsNewDayDetected = true;
				}
				else
				{
					IsNewDayDetected = false;
				}
				
				// Each claimed flag is read by its day ID; a missing key reads as false.
				for(int i = 0, iLen = dailyRewardData.Length; i < iLen; i++)
				{
					dailyRewardData[i].claimed = BelviriaSavePref.LoadBool(dailyRewardData[i].id);
				}
			}
			
			// An empty stored language falls back to en.
			if(currentLanguage == string.Empty)
			{
				currentLanguage = "en";
			}
			
			if(usedCharacterID != string.Empty)
			{
				BelviriaSaveCharacter tmpSeletedCharData = GetCharacterData(usedCharacterID);
				// a character no longer in the list: the one in use stays
				SetSelectedCharacterData(tmpSeletedCharData ?? GetSelectedCharacterData());
			}
		}

        // Applied after loading so developer mode overrides stored values.
        if (BelviriaGameConfig.DeveloperMode)
        {
            SetFakeBaseData();
        }
		
		if(BelviriaGameData.showLogs)
		{
			Debug.Log("Load Player Data Complete!!");
		}
	}
	
	/// <summary>
	/// Time from the last reward stamp to now in local time; it is negative if the clock reads
	/// earlier than the stamp.
	/// </summary>
	public System.TimeSpan GetNextRewardTimeSpan()
	{
		System.DateTime tmpRewardDate = new System.DateTime(lastRewardYear, lastRewardMonth, lastRewardDay, lastRewardHour, lastRewardMinutes, lastRewardSeconds);
		return System.DateTime.Now.Subtract(tmpRewardDate);
	}
	
	/// <summary>
	/// Reads the layout written by GetSaveDataByteArray in the same order; like the PlayerPrefs
	/// loader it needs Init first, and the unit and chapter counts must equal those at snapshot
	/// time or every later field is read at the wrong offset.
	/// </summary>
	public void LoadPlayerData(byte[] byteData)
	{
		BelviriaByteSerializer theDeserializer = new BelviriaByteSerializer(byteData);
		int versionOfData = theDeserializer.DeserializeInt();
        coins = theDeserializer.DeserializeInt();
        hints = theDeserializer.DeserializeInt();
		
		lastCoinBonusElapsed = theDeserializer.DeserializeFloat();
		
		totalPlay = theDeserializer.DeserializeInt();
		premiumUser = theDeserializer.DeserializeBool();
        totalBuyCharacter = theDeserializer.DeserializeInt();
        totalBuyPremium = theDeserializer.DeserializeInt();
        totalCoinSpend = theDeserializer.DeserializeInt();
		totalHintSpend = theDeserializer.DeserializeInt();
		totalCompletedChapterLevel = theDeserializer.DeserializeInt();
		totalCompletedCreationLevel = theDeserializer.DeserializeInt();
		
        alreadyRated = theDeserializer.DeserializeBool();
		
		int tmpDay = theDeserializer.DeserializeInt();
		int tmpMonth = theDeserializer.DeserializeInt();
		int tmpYear = theDeserializer.DeserializeInt();
		int tmpHour = theDeserializer.DeserializeInt();
		int tmpMinute = theDeserializer.DeserializeInt();
		int tmpSecond = theDeserializer.DeserializeInt();
		System.DateTime lastConnectDateTime = new System.DateTime(tmpYear, tmpMonth, tmpDay, tmpHour, tmpMinute, tmpSecond);
		System.DateTime nowDateTime = System.DateTime.Now;
		float elapsedSeconds = (float)nowDateTime.Subtract(lastConnectDateTime).TotalSeconds;
		
        // Same arithmetic as the PlayerPrefs loader: saved timer value minus time since the
        // snapshot, floored at 0.
        elapsedSeconds += BelviriaGameData.COIN_BONUS_REPLENISH_TIME - lastCoinBonusElapsed;
		
        int currentLastElapsed = (int)((BelviriaGameData.COIN_BONUS_REPLENISH_TIME) - elapsedSeconds);

        if (currentLastElapsed < 0)
        {
            currentLastElapsed = 0;
        }
		lastCoinBonusElapsed = currentLastElapsed;
		
		int unitCount = BelviriaGameData.allUnitData.Length;
		for (int i = 0; i < unitCount; i++)
		{
			characterDatas[i].owned = theDeserializer.DeserializeBool();
		}
		
		int chapterCount = BelviriaGameData.allChapterData.Length;
		for(int i = 0; i < chapterCount; i++)
		{
			chapterSaveData[i].locked = theDeserializer.DeserializeBool();
			
			int levelCount = BelviriaGameData.allChapterData[i].levelData.Length;
			for(int j = 0; j < levelCount; j++)
			{
				chapterSaveData[i].levelSaveData[j].locked = theDeserializer.DeserializeBool();
				chapterSaveData[i].levelSaveData[j].finished = theDeserializer.DeserializeBool();
				chapterSaveData[i].levelSaveData[j].usingHint = theDeserializer.DeserializeBool();
			}
			
			chapterSaveData[i].finished = theDeserializer.DeserializeBool();
		}
		
		usedCharacterID = theDeserializer.DeserializeString();
		curSelectedChapter = theDeserializer.DeserializeString();
		totalPlayTime = theDeserializer.DeserializeFloat();
		
		// Language is not in the byte form, so the current value is kept and only an empty one is
		// replaced.
		if(currentLanguage == string.Empty)
		{
			currentLanguage = "en";
		}
		
		if(usedCharacterID != string.Empty)
		{
			BelviriaSaveCharacter tmpSeletedCharData = GetCharacterData(usedCharacterID);
			// a character no longer in the list: the one in use stays
			SetSelectedCharacterData(tmpSeletedCharData ?? GetSelectedCharacterData());
		}
		
		if(BelviriaGameData.showLogs)
		{
			Debug.Log("Load Player Data Complete!!");
		}
	}
	
    /// <summary>
    /// Sets and writes the language key at once, without calling PlayerPrefs.Save.
    /// </summary>
    public void SaveLanguage(string id)
    {
        currentLanguage = id;
        SaveLanguage();
    }
	
	public void SaveLanguage()
	{
		BelviriaSavePref.Save("currentLanguage", currentLanguage);
	}
	
	public void SaveCharacterData(BelviriaSaveCharacter baseData)
    {
	}
	
	public void LoadCharacterData(BelviriaSaveCharacter charData, int index = 0)
	{
	}
	
	public void LoadCharacterData(BelviriaSaveCharacter charData, string id)
	{
	}
	
	/// <summary>
	/// Copies only charID; every other field of to is left as it was.
	/// </summary>
	public void CopyCharacterSaveData(BelviriaSaveCharacter from, BelviriaSaveCharacter to)
	{
		to.charID = from.charID;
	}
	
	/// <summary>
	/// Marks a matching unowned character as owned and increments three achievements; an already
	/// owned or unknown ID changes nothing. It does not save.
	/// </summary>
	public void GetNewCharacter(string id)
	{
		int characterDataCount = characterDatas.Length;
		
		for(int i = 0; i < characterDataCount; i++)
		{
			if(characterDatas[i].charID != null)
			{
				if(characterDatas[i].charID == id && !characterDatas[i].owned)
				{
					characterDatas[i].owned = true;
					
					BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER_1");
                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER_2");
                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER_3");
				}
			}
		}
	}
	
	/// <summary>
	/// Counts entries with a non-null charID that are owned, the same count GetTotalOwnedCharacter
	/// gives.
	/// </summary>
	private int GetTotalCollectedCharacter()
	{
		int tmpNumberCollected = 0;
		
		int characterDataCount = characterDatas.Length;
		
		for(int i = 0; i < characterDataCount; i++)
		{
			if(characterDatas[i].charID != null)
			{
				if(characterDatas[i].owned)
				{
					tmpNumberCollected += 1;
				}
			}
		}
		
		return tmpNumberCollected;
	}
	
	/// <summary>
	/// Linear scan by charIndex with no early exit, so with duplicates the last match wins; returns
	/// null when none matches.
	/// </summary>
	public BelviriaSaveCharacter GetCharacterData(int index = 0)
	{
		BelviriaSaveCharacter charData = null;
		
		int characterDataCount = characterDatas.Length;
		
		for(int i = 0; i < characterDataCount; i++)
		{
			BelviriaSaveCharacter tmpCharData = characterDatas[i];
			if(tmpCharData != null)
			{
				if(tmpCharData.charIndex == index)
				{
					charData = tmpCharData;
				}
			}
		}
		
		return charData;
	}
	
	/// <summary>
	/// Same scan by charID: the last match wins and null means no character has that ID, which the
	/// loaders rely on before reselecting.
	/// </summary>
	public BelviriaSaveCharacter GetCharacterData(string charID)
	{
		BelviriaSaveCharacter charData = null;
		
		int characterDataCount = characterDatas.Length;
		
		for(int i = 0; i < characterDataCount; i++)
		{
			BelviriaSaveCharacter tmpCharData = characterDatas[i];
			if(tmpCharData != null)
			{
				if(tmpCharData.charID == charID)
				{
					charData = tmpCharData;
				}
			}
		}
		
		return charData;
	}
	
	/// <summary>
	/// Puts newData in the first null slot and sets its charIndex to that slot; if no slot is null
	/// the entry is not stored.
	/// </summary>
	public void AddNewCharacterSaveData(BelviriaSaveCharacter newData)
	{
		int characterDataCount = characterDatas.Length;
		
		for(int i = 0; i < characterDataCount; i++)
		{
			if(characterDatas[i] == null)
			{
				characterDatas[i] = newData;
				characterDatas[i].charIndex = i;
			    return;
			}
		}
	}
	
	public void SetSelectedCharacter(string id)
	{
		BelviriaSaveCharacter charData = GetCharacterData(id);
		if(charData != null)
		{
			SetSelectedCharacterData(charData);
		}
	}
    
    /// <summary>
    /// charData must not be null, since both curCharacterData and usedCharacterID are taken from
    /// it.
    /// </summary>
    public void SetSelectedCharacterData(BelviriaSaveCharacter charData)
	{
	    curCharacterData = charData;
        usedCharacterID = charData.charID;
    }
    
	public BelviriaSaveCharacter GetSelectedCharacterData()
	{
		return curCharacterData;
	}
	
	/// <summary>
	/// Returns the charID of the first unowned character, in array order, whose price coins can
	/// cover, or an empty string if none; the choice is not random.
	/// </summary>
	public string TryRandomCharacter()
	{
		int unitDataCount = characterDatas.Length;
		
		for(int i = 0; i < unitDataCount; i++)
		{
			if(characterDatas[i].charID != null)
			{
				if(!characterDatas[i].owned)
				{
					BelviriaUnitData tmpUnitData = BelviriaGameData.GetUnitData(characterDatas[i].charID);
					if(!string.IsNullOrEmpty(tmpUnitData.unitID))
					{
						if(coins >= tmpUnitData.price)
						{
							return characterDatas[i].charID;
						}
					}
				}
			}
		}
		
		return string.Empty;
	}
	
	public int GetTotalOwnedCharacter()
	{
		int tmpNumberOwned = 0;
		
		int characterDataCount = characterDatas.Length;
		
		for(int i = 0; i < characterDataCount; i++)
		{
			if(characterDatas[i].charID != null)
			{
				if(characterDatas[i].owned)
				{
					tmpNumberOwned += 1;
				}
			}
		}
		
		return tmpNumberOwned;
	}

	public string GetRandomCharacter()
	{
		// Integer Random.Range excludes the upper bound, so this picks from index 1 to Length - 1
		// and never the first character.
		return characterDatas[Random.Range(1, characterDatas.Length)].charID;
	}

    public int CharacterListCount
    {
        get {
            return characterDatas.Length;
        }
    }
	
	/// <summary>
	/// Returns a copy of the struct, so changing the result does not affect stored data; an unknown
	/// ID gives a default value with null id and levelSaveData.
	/// </summary>
	public ChapterSaveData GetChapterSaveData(string chapterID)
	{
		int chapterDataCount = chapterSaveData.Length;
		for(int i = 0; i < chapterDataCount; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				return chapterSaveData[i];
			}
		}
		return new ChapterSaveData();
	}
	
	/// <summary>
	/// Copy semantics as in GetChapterSaveData; an unknown chapter or level gives a default
	/// LevelSaveData with every flag false.
	/// </summary>
	public LevelSaveData GetLevelSaveData(string chapterID, string levelID)
	{
		int chapterDataCount = chapterSaveData.Length;
		
		for(int i = 0; i < chapterDataCount; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				int levelDataCount = chapterSaveData[i].levelSaveData.Length;
				
				for(int j = 0; j < levelDataCount; j++)
				{
					if(chapterSaveData[i].levelSaveData[j].id == levelID)
					{
						return chapterSaveData[i].levelSaveData[j];
					}
				}
			}
		}
		
		return new LevelSaveData();
	}
	
	/// <summary>
	/// Writes through the array index so the stored struct itself changes; like the other setters
	/// below, the change stays in memory until SavePlayerData.
	/// </summary>
	public void UnlockChapter(string chapterID)
	{
		int chapterDataCount = chapterSaveData.Length;
		
		for(int i = 0; i < chapterDataCount; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				chapterSaveData[i].locked = false;
			}
		}
	}
	
	public void UnlockLevel(string chapterID, string levelID)
	{
		int chapterDataCount = chapterSaveData.Length;
		
		for(int i = 0; i < chapterDataCount; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				int levelDataCount = chapterSaveData[i].levelSaveData.Length;
				
				for(int j = 0; j < levelDataCount; j++)
				{
					if(chapterSaveData[i].levelSaveData[j].id == levelID)
					{
						chapterSaveData[i].levelSaveData[j].locked = false;
					}
				}
			}
		}
	}
	
	public void FinishChapter(string chapterID)
	{
		int chapterDataCount = chapterSaveData.Length;
		
		for(int i = 0; i < chapterDataCount; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				chapterSaveData[i].finished = true;
			}
		}
	}
	
	public void FinishLevel(string chapterID, string levelID)
	{
		int chapterDataCount = chapterSaveData.Length;
		
		for(int i = 0; i < chapterDataCount; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				int levelDataCount = chapterSaveData[i].levelSaveData.Length;
				
				for(int j = 0; j < levelDataCount; j++)
				{
					if(chapterSaveData[i].levelSaveData[j].id == levelID)
					{
						chapterSaveData[i].levelSaveData[j].finished = true;
					}
				}
			}
		}
	}
	
	public void UsingHintAtLevel(string chapterID, string levelID)
	{
		int chapterDataCount = chapterSaveData.Length;
		
		for(int i = 0; i < chapterDataCount; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				int levelDataCount = chapterSaveData[i].levelSaveData.Length;
				
				for(int j = 0; j < levelDataCount; j++)
				{
					if(chapterSaveData[i].levelSaveData[j].id == levelID)
					{
						chapterSaveData[i].levelSaveData[j].usingHint = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Counts finished levels in every chapter whose id matches; an unknown id gives 0.
	/// </summary>
	public int GetCompletedLevelInChapter(string chapterID)
	{
		int numChapterData = chapterSaveData.Length;
		int numFinished = 0;
		
		for(int i = 0; i < numChapterData; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				int levelDataCount = chapterSaveData[i].levelSaveData.Length;
				
				for(int j = 0; j < levelDataCount; j++)
				{
					if(chapterSaveData[i].levelSaveData[j].finished)
					{
						numFinished++;
					}
				}
			}
		}
		
		return numFinished;
	}
	
	/// <summary>
	/// Level count of the first matching chapter, or 0 for an unknown one.
	/// </summary>
	public int GetChapterLevelLength(string chapterID)
	{
		int chapterDataCount = chapterSaveData.Length;
		
		for(int i = 0; i < chapterDataCount; i++)
		{
			if(chapterSaveData[i].id == chapterID)
			{
				return chapterSaveData[i].levelSaveData.Length;
			}
		}
		
		return 0;
	}

    /// <summary>
    /// Adds the seconds since loginTime to totalPlayTime, writes it, and restarts the interval at
    /// now; a login at 10:00:00 and a call at 10:05:00 add 300.
    /// </summary>
    public void SaveTotalTime()
    {
        System.DateTime nowDateTime = System.DateTime.Now;
        float elapsedSeconds = (float)nowDateTime.Subtract(loginTime).TotalSeconds;
        totalPlayTime += elapsedSeconds;
        BelviriaSavePref.Save("totalPlayTime", totalPlayTime, true);
        loginTime = System.DateTime.Now;
    }
}

/*
 * Static store for tuning constants, session flags, and the unit and chapter tables read from XML
 * text assets. InitUnitData and InitChapterLevelData walk the XML through BelviriaXML and
 * BelviriaXMLNode wrappers and fill allUnitData and allChapterData. GetUnitData and GetChapterData
 * then look entries up by id, so the matching Init call must run before any lookup.
 * currentSelectedChapterData and currentSelectedLevelData are plain static slots for whatever
 * choice callers store there.
 */
using UnityEngine;

public class BelviriaGameData
{
	// different type data that game uses
	public const string googleAnalyticsTrackID = "UA-00000000-0";
	
	public static bool enableBackButton = false;
	
	public static bool cheatON = false;
	
	// indicate from cr to gp or not
	public static bool fromGameplay = false;
	
	public static bool shareButtonTriggered = false;
		
	public static bool rateButtonTriggered = false;
	
	public static bool dailyRewardsHasBeenShowedUp = false;
	
	public static float GAME_VERSION = 1.1f;
	public static string GAME_VERSION_CODE = "";
	public static string BUNDLE_ID = "com.dradatec.cuteforager";
	
	public static bool ONLINE_LEVEL_SKIMMING = true;
	
	public static int MAX_ENERGY = 5;
	public static int TEMP_EXCLUSIVE_REWARD_ID = -1;
	public static string TEMP_EXCLUSIVE_REWARD_DATA = "";
	public static float COIN_BONUS_REPLENISH_TIME = 43200;
	public static int COMPLETED_LEVEL_BONUS_COIN = 250;
	public static int COMPLETED_ONLINE_LEVEL_BONUS_COIN = 200;
	public static int COMPLETED_LEVEL_COIN = 20;
	public static int WIN_CHARACTER_PRICE = 1500;
	public static int WATCH_ADS_COIN_BONUS = 200;
	public static int INVITE_FRIEND_COIN_BONUS = 250;
	public static int ONLINE_LEVEL_HEALTH = 10;
	
	public static string currentTryCharacterID = "";
	
	public static bool showLogs = true;
	
	private static BelviriaXML constantXML;
	public static void InitConstant(TextAsset data)
	{
	}
	
	private static string GetConstant(string value)
	{
		return "Undefined";
	}

	// platform unit data
	public static float unitScaleRatio;
	
	public static BelviriaUnitData[] allUnitData;
	
	// initialize platform unit data by given external data to an array
	public static void InitUnitData(TextAsset dataAsset)
	{
		// Each child of a Characters element becomes one BelviriaUnitData built from its id, name,
		// tilePack, price, available, comingSoon and lockedByDefault attributes. price goes
		// through int.Parse and the flags through bool.Parse, so a value they cannot read throws
		// and stops the load.
		BelviriaXML xml = new BelviriaXML(dataAsset);
		
		int count = xml.GetElementLength("Characters");
		
		for(int i = 0; i < count; i++)
		{
			BelviriaXMLNode node = new BelviriaXMLNode(xml.GetElementsByTagName("Characters")[i]);
			int childCount = node.GetChildNodesLength();
			
			// stored in an array
			allUnitData = new BelviriaUnitData[childCount];
			
			// The array allocated just above is replaced for each Characters element, so when
			// several exist only the last one's children remain.
			for(int j = 0; j < childCount; j++)
			{				
				BelviriaXMLNode subNode = new BelviriaXMLNode(node.ChildNodes()[j]);
				
				BelviriaUnitData data = new BelviriaUnitData();
				data.unitID = subNode.GetAttributes("id");
				data.unitName = subNode.GetAttributes("name");
				data.tilePack = subNode.GetAttributes("tilePack");
			  int subCount = subNode.GetChildNodesLength();
				for(int k = 0; k < subCount; k++)
				{
					BelviriaXMLNode thirdNode = new BelviriaXMLNode(subNode.ChildNodes()[k]);
					// Only a child named Desc is read; if there are several, the last one's value
					// wins.
					if(thirdNode.Name == "Desc")
					{
						data.unitDescription = thirdNode.GetAttributes("value");
					}
					thirdNode.Destroy();
					thirdNode = null;
				}
				data.price = int.Parse(subNode.GetAttributes("price"));
				data.available = bool.Parse(subNode.GetAttributes("available"));
				data.comingSoon = bool.Parse(subNode.GetAttributes("comingSoon"));
				data.lockedByDefault = bool.Parse(subNode.GetAttributes("lockedByDefault"));
				
				// add to an array
				allUnitData[j] = data;
				
				subNode.Destroy();
				subNode = null;
			}
		}
	}
	
	/// <summary>
	/// Linear search by exact id. Entries with a null or empty id are passed over, and
	/// default(BelviriaUnitData) comes back when nothing matches.
	/// </summary>
	public static BelviriaUnitData GetUnitData(string id)
	{
		int count = allUnitData.Length;
		
		for(int i = 0; i < count; i++)
		{
			BelviriaUnitData data = allUnitData[i];
			
			if(!string.IsNullOrEmpty(data.unitID) && data.unitID == id)
			{
				return data;
			}
		}
		
		return default(BelviriaUnitData);
	}

	// game level data
	public static BelviriaChapterData[] allChapterData;
	
	public static BelviriaChapterData currentSelectedChapterData;
	
	public static BelviriaLevelData currentSelectedLevelData;
	
	// initialize game level data by given external data to an array
	public static void InitChapterLevelData(TextAsset data)
	{
		// Builds chapters from the children of GameLevels elements and, inside each chapter, one
		// BelviriaLevelData per child. The level array is sized to the chapter's child count, so
		// every child counts as a level.
		BelviriaXML xml = new BelviriaXML(data);
		
		int count = xml.GetElementLength("GameLevels");
		
		for(int i = 0; i < count; i++)
		{
			BelviriaXMLNode node = new BelviriaXMLNode(xml.GetElementsByTagName("GameLevels")[i]);
			int childCount = node.GetChildNodesLength();
			
			// stored in an array
			allChapterData = new BelviriaChapterData[childCount];
			
			// As with the unit table, a new array is made for each GameLevels element, so only the
			// last element's chapters remain.
			for(int j = 0; j < childCount; j++)
			{				
				BelviriaXMLNode subNode = new BelviriaXMLNode(node.ChildNodes()[j]);
				
				BelviriaChapterData chapterData = new BelviriaChapterData();
				chapterData.chapterID = subNode.GetAttributes("id");
				chapterData.chapterDescription = subNode.GetAttributes("desc");
				chapterData.comingSoon = bool.Parse(subNode.GetAttributes("comingSoon"));
				chapterData.purchasable = bool.Parse(subNode.GetAttributes("purchasable"));
				chapterData.price = int.Parse(subNode.GetAttributes("price"));
				chapterData.chapterToUnlock = int.Parse(subNode.GetAttributes("chapterToUnlock"));
								
				int subCount = subNode.GetChildNodesLength();
				
				chapterData.levelData = new BelviriaLevelData[subCount];
				
				for(int k = 0; k < subCount; k++)
				{
					BelviriaXMLNode thirdNode = new BelviriaXMLNode(subNode.ChildNodes()[k]);
										
					BelviriaLevelData levelData = new BelviriaLevelData();
					levelData.levelID = thirdNode.GetAttributes("id");
					// Parsed with the invariant culture, so a value such as 5.5 reads the same
					// under every device locale, unlike the int parses above.
					levelData.levelOrtoSize = float.Parse(thirdNode.GetAttributes("ortoSize"), System.Globalization.CultureInfo.InvariantCulture);
					levelData.hintData = thirdNode.GetAttributes("hint");
					
					int allChildCount = thirdNode.GetChildNodesLength();
					for(int x = 0; x < allChildCount; x++)
					{
					  BelviriaXMLNode fourthNode = new BelviriaXMLNode(thirdNode.ChildNodes()[x]);
						if(fourthNode.Name == "LevelData")
						{
							// Newlines and tabs are removed, so text laid out over indented lines
							// becomes one unbroken string; spaces and other whitespace stay.
							string levelDataString = fourthNode.Value.Replace("\n", string.Empty);
							levelDataString = levelDataString.Replace("\t", string.Empty);
							levelData.levelData = levelDataString;
						}
						else if(fourthNode.Name == "ObjectData")
						{
							string objectDataString = fourthNode.Value.Replace("\n", string.Empty);
							objectDataString = objectDataString.Replace("\t", string.Empty);
							levelData.objectData = objectDataString;
						}
					  fourthNode.Destroy();
						fourthNode = null;
					}
					
					// add to an array
					chapterData.levelData[k] = levelData;					
					
					thirdNode.Destroy();
					thirdNode = null;
				}

				// add to an array
				allChapterData[j] = chapterData;
				
				subNode.Destroy();
				subNode = null;
			}
		}
	}
	
	/// <summary>
	/// Same linear id search as GetUnitData, run over allChapterData.
	/// </summary>
	public static BelviriaChapterData GetChapterData(string id)
	{
		int count = allChapterData.Length;
		
		for(int i = 0; i < count; i++)
		{
			BelviriaChapterData data = allChapterData[i];
			
			if(!string.IsNullOrEmpty(data.chapterID) && data.chapterID == id)
			{
				return data;
			}
		}
		
		return default(BelviriaChapterData);
	}
}

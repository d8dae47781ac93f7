/*
 * Shared constants: the tile type enum, a tile resource path, app identifiers, and the string IDs
 * handed to game services for achievements, leaderboards, events and quests.
 */
using UnityEngine;

public class HGC {

	/// <summary>
	/// Every tile type has an explicit number, so any int stored for a tile maps back through these
	/// values. A new type therefore needs an unused number rather than a renumbering of existing
	/// ones.
	/// </summary>
	public enum TileType
    {
        /// <summary>
        /// Zero is the enum's default, so an unassigned TileType field reads as TILE_EMPTY.
        /// </summary>
        TILE_EMPTY = 0,
        TILE_DEFAULT = 1,
        TILE_ONEWAY = 2,
        TILE_OBSTACLE = 3,
        TILE_LAVA = 4,
        TILE_LIGHTNING = 5,
        TILE_BACKGROUND_1 = 6,
        TILE_BACKGROUND_2 = 7,
        TILE_FOREGROUND_1 = 8,
        TILE_FOREGROUND_2 = 9,
        TILE_JUMPER = 10,
        TILE_WATER = 11,
        TILE_SPAWN_POINT = 12,
        TILE_DOOR_OPENED = 13,
        TILE_DOOR_LOCKED = 14,
        TILE_DOOR_EXIT = 15,
        TILE_CHATBOX = 16,
        TILE_EVENT = 17,
        /// <summary>
        /// Accelerators (18 to 21) and decelerators (22 to 25) list right, left, up and down in the
        /// same order, so matching directions differ by exactly 4.
        /// </summary>
        TILE_ACCELERATOR_RIGHT = 18,
        TILE_ACCELERATOR_LEFT = 19,
        TILE_ACCELERATOR_UP = 20,
        TILE_ACCELERATOR_DOWN = 21,
        TILE_DECCELEATOR_RIGHT = 22,
        TILE_DECCELEATOR_LEFT = 23,
        TILE_DECCELEATOR_UP = 24,
        TILE_DECCELEATOR_DOWN = 25,
        TILE_STAIR_UPDOWN = 26,
        TILE_STAIR_LEFTRIGHT = 27,
        /// <summary>
        /// Note tiles run consecutively from 28 to 42, so subtracting 28 gives each note's position
        /// in the run: TILE_NOTE_SOL gives 4, and TILE_NOTE_DO_2 gives 14.
        /// </summary>
        TILE_NOTE_DO = 28,
        TILE_NOTE_RE = 29,
        TILE_NOTE_MI = 30,
        TILE_NOTE_FA = 31,
        TILE_NOTE_SOL = 32,
        TILE_NOTE_LA = 33,
        TILE_NOTE_SI = 34,
        TILE_NOTE_DO_1 = 35,
        TILE_NOTE_RE_1 = 36,
        TILE_NOTE_MI_1 = 37,
        TILE_NOTE_FA_1 = 38,
        TILE_NOTE_SOL_1 = 39,
        TILE_NOTE_LA_1 = 40,
        TILE_NOTE_SI_1 = 41,
        TILE_NOTE_DO_2 = 42
    }

	/// <summary>
	/// The tile pack's resource path, written without a file extension.
	/// </summary>
	public const string RESOURCE_TILE_PATH = "ScriptableObjects/TilePack";
	
	#region ServiceDefinition
	/// <summary>
	/// Application identifiers used by the service integrations.
	/// </summary>
	public const string APP_ID = "YOUR_APP_ID";
	public const string APP_PACKAGE_NAME = "com.dradatec.cuteforager";
	#endregion

	#region GoogleGameServicesDefinition

	/// <summary>
	/// Achievement IDs, in groups of progression, rating, collector and level-creation
	/// achievements.
	/// </summary>
	public const string ACV_FRESH_MUNCHIES = "YOUR_ACV_FRESH_MUNCHIES_ID";
	public const string ACV_IN_TRAINING = "YOUR_ACV_IN_TRAINING_ID";
	public const string ACV_ROOKIE = "YOUR_ACV_ROOKIE_ID";
	public const string ACV_ROOKIER = "YOUR_ACV_ROOKIER_ID";
	public const string ACV_ADVANCE = "YOUR_ACV_ADVANCE_ID";
	public const string ACV_INTERMEDIATE = "YOUR_ACV_INTERMEDIATE_ID";
	public const string ACV_CHAMPION = "YOUR_ACV_CHAMPION_ID";
	public const string ACV_ULTIMATE = "YOUR_ACV_ULTIMATE_ID";
	public const string ACV_MEGA = "YOUR_ACV_MEGA_ID";
	public const string ACV_INSANE = "YOUR_ACV_INSANE_ID";
	public const string ACV_FULL_BELLY = "YOUR_ACV_FULL_BELLY_ID";
	public const string ACV_MASTER = "YOUR_ACV_MASTER_ID";
	
	public const string ACV_NICE = "YOUR_ACV_NICE_ID";
	public const string ACV_SUPER_NICE = "YOUR_ACV_SUPER_NICE_ID";
	public const string ACV_AWESOME = "YOUR_ACV_AWESOME_ID";
	public const string ACV_PERFECT = "YOUR_ACV_PERFECT_ID";
	public const string ACV_AMAZING = "YOUR_ACV_AMAZING_ID";
	public const string ACV_IMPRESSIVE = "YOUR_ACV_IMPRESSIVE_ID";
	
	public const string ACV_CUTE_COLLECTOR = "YOUR_ACV_CUTE_COLLECTOR_ID";
	public const string ACV_LOVELY_COLLECTOR = "YOUR_ACV_LOVELY_COLLECTOR_ID";
	public const string ACV_BUNCH_OF_COLLECTOR = "YOUR_ACV_BUNCH_OF_COLLECTOR_ID";
	
	public const string ACV_LEVEL_CREATOR = "YOUR_ACV_LEVEL_CREATOR_ID";

	/// <summary>
	/// Leaderboard IDs for chapter levels completed, characters collected and online levels
	/// completed.
	/// </summary>
	public const string LEADERBOARD_CHAPTER_LEVEL_COMPLETE = "YOUR_LEADERBOARD_CHAPTER_LEVEL_COMPLETE_ID";
	public const string LEADERBOARD_COLLECTED_CHARACTER = "YOUR_LEADERBOARD_COLLECTED_CHARACTER_ID";
	public const string LEADERBOARD_ONLINE_LEVEL_COMPLETE = "YOUR_LEADERBOARD_ONLINE_LEVEL_COMPLETE_ID";

	/// <summary>
	/// Event IDs. The gacha and spin-wheel dialogs pass EVENT_OPEN_CHARACTER_GACHA and
	/// EVENT_USE_LUCKY_SPINWHEEL to IncrementEvent, so these two strings must match the events
	/// configured in the service.
	/// </summary>
	public const string EVENT_COLLECTED_COINS = "YOUR_EVENT_COLLECTED_COINS_ID";
	public const string EVENT_COLLECTED_HINTS = "YOUR_EVENT_COLLECTED_HINTS_ID";
	public const string EVENT_COMPLETED_CHAPTER_LEVEL = "YOUR_EVENT_COMPLETED_CHAPTER_LEVEL_ID";
	public const string EVENT_COMPLETED_ONLINE_LEVEL = "YOUR_EVENT_COMPLETED_ONLINE_LEVEL_ID";
	public const string EVENT_COLLECTED_CHARACTER = "YOUR_EVENT_COLLECTED_CHARACTER_ID";
	public const string EVENT_LIKED_PLAYER_LEVEL = "YOUR_EVENT_LIKED_PLAYER_LEVEL_ID";
	public const string EVENT_GIVE_UP_ONLINE_LEVEL = "YOUR_EVENT_GIVE_UP_ONLINE_LEVEL_ID";
	public const string EVENT_OPEN_CHARACTER_GACHA = "YOUR_EVENT_OPEN_CHARACTER_GACHA_ID";
	public const string EVENT_USE_LUCKY_SPINWHEEL = "YOUR_EVENT_USE_LUCKY_SPINWHEEL_ID";
	public const string EVENT_BUILT_LEVEL = "YOUR_EVENT_BUILT_LEVEL_ID";

	/// <summary>
	/// Quest IDs, kept alongside the events they relate to.
	/// </summary>
	public const string QUEST_FINISHED_ONLINE_LEVEL = "YOUR_QUEST_FINISHED_ONLINE_LEVEL_ID";
	public const string QUEST_USED_CHARACTER_GACHA = "YOUR_QUEST_USED_CHARACTER_GACHA_ID";
	public const string QUEST_USED_LUCKY_SPINWHEEL = "YOUR_QUEST_USED_LUCKY_SPINWHEEL_ID";
	public const string QUEST_BUILT_LEVEL = "YOUR_QUEST_BUILT_LEVEL_ID";
	public const string QUEST_LOVELY = "YOUR_QUEST_LOVELY_ID";

	#endregion
}

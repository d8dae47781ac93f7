using UnityEngine;

/// <summary>
/// Process-wide static switches. DeveloperMode is overwritten in BelviriaPreInit.Awake.
/// </summary>
public class BelviriaGameConfig
{
	// cheat mode 
	public static bool CheatON;
	// show all debug out put message
	public static bool DebugMode = true;
	// allow developer to check ui on the left up corner
	public static bool DeveloperMode = false;
	// offline mode for game, set to false for online game 
	public static bool OfflineMode = true;
}

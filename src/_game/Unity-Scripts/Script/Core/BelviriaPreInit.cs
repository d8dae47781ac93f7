/*
 * Copies inspector settings into the static BelviriaGameConfig and BelviriaGameData fields during
 * Awake, then initializes the video ads service in Start.
 */
using UnityEngine;


public class BelviriaPreInit : BelviriaMonoBehaviour
{	
	[Header("Skip Settings")]
	public bool skipBranding;
	public bool skipMainMenu;
	public bool skipAllStory;
	
	[Header("Dev Settings")]
	public bool cheatON;
	public bool mouseUIInteration;
	public bool editorMode;
	public bool showMenuInPreinit;
	public bool showLogs = false;
	public float gameVersion;
	public string gameVersionCode;
	
	void Awake()
	{
		// cheat mode enables developer mode
		BelviriaGameConfig.DeveloperMode = cheatON;
		
		// show debug log
		BelviriaGameData.showLogs = showLogs;
		
		// game version
		BelviriaGameData.GAME_VERSION = gameVersion;
		BelviriaGameData.GAME_VERSION_CODE = gameVersionCode;
		
		// editorMode overrides the showLogs value copied above and also turns on
		// BelviriaGameData.cheatON.
		if(editorMode)
		{
			BelviriaGameData.showLogs = true;
			BelviriaGameData.cheatON = true;
		}
	}

	// Use this for initialization
	void Start ()
	{		
		BelviriaServiceVideoAds.core.Init();
	}

}

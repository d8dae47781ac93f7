/*
 * Holds the user's save state as a static singleton: the player slot array, the selected slot and
 * player, the connection ID and the config. The constructor publishes itself as core, so the last
 * instance created wins. Init must run before the static accessors are used, because it creates
 * the slot array that they read. Init also adds a fresh player to the first empty slot and selects
 * it. The Save overloads pass values and a slot index on to BelviriaSavePref.
 */
using UnityEngine;
//-----------------------------------------
public class BelviriaUserData
{
    // Singleton Instance
    public static BelviriaUserData core = null;
    /// <summary>
    /// Each new instance replaces the previous one in core.
    /// </summary>
    public BelviriaUserData() { core = this; }

    // GameSave util class reference
    private BelviriaSaveConfig config; 	
    /// <summary>
    /// This array stays null until Init runs, and the slot lookups depend on it.
    /// </summary>
    private BelviriaSavePlayer[] playersData; 		// now can keep multi player data
    private int curSelectedSlot;					// selected slot index for multi player
    private BelviriaSavePlayer curPlayerData; 	// selected player's data
    private string connectedUserID; 			// for connected user's id

    /// <summary>
    /// Setting this only stores the index; the selected player data is not changed.
    /// </summary>
    public static int SelectedSlot
    {
        get { return core.curSelectedSlot; }
        set { core.curSelectedSlot = value; }
    }

    public static string ConnectionID
    {
        get { return core.connectedUserID; }
        set { core.connectedUserID = value; }
    }

    //-----------------------------------------
    public void Init()
    {
        // There is a single slot, so the first player added goes into index 0 and any further add
        // is dropped.
        playersData = new BelviriaSavePlayer[1];

        config = new BelviriaSaveConfig();

        InitPlayerData();
    }

    // initial data save
    public void InitPlayerData()
    {
        BelviriaSavePlayer savedData = new BelviriaSavePlayer();
        savedData.Init();

        // This call assigns slotIndex, so it must run before the data is selected or looked up by
        // slot.
        AddNewPlayerSaveData(savedData); // must be executed to load current data ownership index

        SetSelectedPlayerData(savedData); // now have to select between save files
    }
    //-----------------------------------------
    public void ResetData(int index = 0)
    {
    }

    /// <summary>
    /// The index argument picks the save slot and defaults to 0.
    /// </summary>
    public void Save(string id, int val, int index = 0)
    {
        BelviriaSavePref.Save(id, val, index);
    }

    public void Save(string id, string val, int index = 0)
    {
        BelviriaSavePref.Save(id, val, index);
    }

    public void Save(string id, float val, int index = 0)
    {
        BelviriaSavePref.Save(id, val, true, index);
    }

    public void Save(string id, bool val, int index = 0)
    {
        BelviriaSavePref.Save(id, val, index);
    }


    //-----------------------------------------
    public void SaveData()
    {
        // This only logs, and only when showLogs is set.
        if (BelviriaGameData.showLogs) { Debug.Log("Data Saved !!"); }
    }

    public void LoadData()
    {
        if (BelviriaGameData.showLogs) { Debug.Log("Data Loaded !!"); }
    }

    //-----------------------------------------
    // player data save function
    public void SavePlayerData(BelviriaSavePlayer playerData)
    {
    }

    // load player data with selected slot index
    public void LoadPlayerData(BelviriaSavePlayer playerData, int index = 0)
    {
        int slotCount = core.playersData.Length;
        for (int i = 0; i < slotCount; i++)
        {
            BelviriaSavePlayer player = playersData[i];
            if (player == null)
                continue;

            if (player.slotIndex != index)
                continue;

            return;
        }
    }

    //-----------------------------------------
    // Config save / load function
    public void SaveConfigData()
    {
        if (config != null)
        {
        }
    }

    //-----------------------------------------
    public static BelviriaSaveConfig GetConfig()
    {
        return core.config;
    }

    //-----------------------------------------
    public static BelviriaSavePlayer GetPlayerData(int index = 0)
    {
        BelviriaSavePlayer ret = null;
        // The loop does not stop at the first match, so if slots share a slotIndex the last one
        // found is returned; null is returned if none match.
        int slotCount = core.playersData.Length;
        for (int i = 0; i < slotCount; i++)
        {
            BelviriaSavePlayer player = core.playersData[i];
            if (player == null)
                continue;

            if (player.slotIndex == index)
                ret = player;
        }

        return ret;
    }

    public static BelviriaSavePlayer GetPlayerData(string playerName)
    {
        BelviriaSavePlayer ret = null;
        int slotCount = core.playersData.Length;
        for (int i = 0; i < slotCount; i++)
        {
            BelviriaSavePlayer player = core.playersData[i];
            if (player == null)
                continue;

            // Names are compared with ordinal string equality, and the last match wins.
            if (player.playerName == playerName)
                ret = player;
        }

        return ret;
    }


    //-----------------------------------------
    public void AddNewPlayerSaveData(BelviriaSavePlayer newData)
    {
        int slotMax = playersData.Length;

        // Each new entry takes the first null slot, and its slotIndex is set to that position.
        // When the array is full, newData is discarded without any error.
        for (int i = 0; i < slotMax; i++)
        {
            if (playersData[i] == null)
            {
                playersData[i] = newData;
                playersData[i].slotIndex = i;// save slot index for loading/connection
                return;
            }
        }
    }

    // multiplayer game selects slot by config
    public static void SetSelectedPlayerData(BelviriaSavePlayer selectedPlayerData)
    {
        // The reference is stored without checking that it belongs to playersData.
        core.curPlayerData = selectedPlayerData;
    }

    // should be executed after BelviriaUserData initialized
    public static BelviriaSavePlayer GetSelectedPlayerData()
    {
        // Only this accessor guards against a missing instance; the other static members
        // dereference core directly and throw if it is null.
        if (core == null)
            return null;

        return core.curPlayerData;
    }
}

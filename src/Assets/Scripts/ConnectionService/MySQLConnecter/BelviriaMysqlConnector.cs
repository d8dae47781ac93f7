/*
 * Sends the game's online requests (player name, character ownership, user-made levels, likes,
 * challenges, rewards and server constants) to PHP endpoints under SERVER_URL and hands each XML
 * reply to a matching public Action. Each request method works out the player identity from Google
 * Play, builds a query string, optionally appends Facebook fields, and calls wwwXML.GetXml with
 * OnWWWXMLDone as the completion callback. OnWWWXMLDone then picks which Action to raise from the
 * endpoint name in wwwXML's last URL. One instance is kept as the static core. Callers subscribe
 * to the Actions before sending requests, because replies arrive asynchronously.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Xml.Serialization;

/// <summary>
/// Unity adds a BelviriaWWWXML to the GameObject when this component is added, but it does not fill
/// the wwwXML field; that still has to be assigned.
/// </summary>
[RequireComponent(typeof(BelviriaWWWXML))]
public class BelviriaMysqlConnector : MonoBehaviour {

	[Header("Testing Vars")]
	public string TEST_GAMECENTER_ID = "GC_SateAyam";
	public string TEST_GOOGLEPLAY_ID = "GP_NasiRames";
	public string TEST_TIZEN_ID = "TIZEN_YogieBear";
	public string TEST_FACEBOOK_ID = "FB_SambelGoreng";
	public UserConnectionType TEST_TYPE;

	/// <summary>
	/// The single live instance set in Awake. Other scripts reach the connector through it, so it
	/// is null before Awake runs and after the instance is destroyed.
	/// </summary>
	public static BelviriaMysqlConnector core;

	/// <summary>
	/// Base address that every endpoint file name is appended to. It is static, so Unity does not
	/// serialize it and it cannot be changed in the inspector.
	/// </summary>
	public static string SERVER_URL = "http://203.0.113.12/conn_cute_munchies/";
	/// <summary>
	/// Request component shared by all calls. Most request methods skip sending when it is null,
	/// but GetConstantFromServer, GetExclusiveRewardFromServer, ClaimExclusiveRewardFromServer and
	/// OnWWWXMLDone use it without checking.
	/// </summary>
	public BelviriaWWWXML wwwXML;

	/// <summary>
	/// Every completion Action starts as an empty delegate, so OnWWWXMLDone can invoke it without a
	/// null check even when nothing has subscribed. Subscribers receive the root BelviriaXML of the
	/// reply.
	/// </summary>
	public Action<BelviriaXML> OnGetConstantFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnSubmitLevelFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnGetLevelFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnPostCharacterDataFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnGetCharacterDataFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnLikeLevelFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnDeleteLevelFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnOnlineLevelFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnChallengeLevelFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnClaimRewardLevelFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnExclusiveRewardFinish = delegate(BelviriaXML a) {};
	public Action<BelviriaXML> OnClaimExclusiveRewardFinish = delegate(BelviriaXML a) {};

    /// <summary>
    /// Keeps one connector alive. A second instance destroys its whole GameObject and returns
    /// before it can overwrite core.
    /// </summary>
    void Awake()
    {
        if (BelviriaMysqlConnector.core != null && BelviriaMysqlConnector.core != this)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }

        BelviriaMysqlConnector.core = this;
    }

    /// <summary>
    /// Clears core only when this object is the registered one, so a destroyed duplicate does not
    /// null out the live connector.
    /// </summary>
    void OnDestroy()
    {
        if (BelviriaMysqlConnector.core == this)
            BelviriaMysqlConnector.core = null;
    }

	/// <summary>
	/// Sends the name as the fourth GetXml argument, which every other request leaves as
	/// string.Empty, with the id and os in the query string.
	/// </summary>
	public void SendPlayerName(string sPlayerID, string sPlayerName)
	{

		// The os value is fixed to "ios" whatever platform is running.
		string os = "ios";
		if(wwwXML != null)
		{
			wwwXML.GetXml(SERVER_URL, "setname.php", "id="+sPlayerID+"&os="+os, sPlayerName, OnWWWXMLDone);
		}
	}

	/// <summary>
	/// Uploads character ownership and the premium flag for the selected save. If Google Play is
	/// connected but no player id can be read, it logs which link is null and returns. If Google
	/// Play is not connected, sPlayerID stays empty and the guard further down skips the request
	/// silently.
	/// </summary>
	public void PostDataToServer()
	{
        if(BelviriaGameData.showLogs)
            Debug.Log("Posting Data to Server");

		string sPlayerID = string.Empty;

		// The connection type is GOOGLE_PLAY on every path in this file and is sent as its integer
		// value.
		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

            if(BelviriaGameData.showLogs)
                Debug.Log("Googleplay Status, Initialized : " + GooglePlayConnection.Instance.IsInitialized + ", Connected : " + GooglePlayConnection.Instance.IsConnected + ", Direct Condition : " + (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connectionType = UserConnectionType.GOOGLE_PLAY;
			
			bool posting = false;
			if(GooglePlayManager.Instance != null)
			{
				if(GooglePlayManager.Instance.player != null)
				{
					if(!string.IsNullOrEmpty(GooglePlayManager.Instance.player.playerId))
					{
						sPlayerID = GooglePlayManager.Instance.player.playerId;
						posting = true;
					}
					else
					{
						Debug.Log("GooglePlayManager.Instance.player.playerId is NULL");
					}
				}
				else
				{
					Debug.Log("GooglePlayManager.Instance.player is NULL");
				}
			}
			else
			{
				Debug.Log("GooglePlayManager.Instance is NULL");
			}
			
			// Leaves without a request when the connected branch found no usable player id.
			if(!posting)return;
		}

        if(BelviriaGameData.showLogs)
            Debug.Log("Posting Type : " + connectionType+ " - SID : " + sPlayerID + " - WWXML Status : " + wwwXML);

		// Both a player id and the request component are needed; otherwise nothing is sent and no
		// completion Action fires.
		if(!string.IsNullOrEmpty(sPlayerID) && wwwXML != null)
		{
			string sData = "id="+sPlayerID+ "&type="+(int)connectionType;
			string characterData = string.Empty;

			BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
			// Builds "charID:owned," for each character, with owned sent as 1 or 0. For example,
			// IDs 3 (owned) and 5 (not owned) give "3:1,5:0,".
			for(int i = 0; i < player.characterDatas.Length; i++)
			{
				int owned = 0;
				if(player.characterDatas[i].owned)owned = 1;

				characterData += player.characterDatas[i].charID + ":" + owned + ",";
			}

			// Removes the trailing comma, so "3:1,5:0," becomes "3:1,5:0". The array must hold at
			// least one entry: with none the string is empty, Length - 1 is -1, and Substring
			// throws.
			characterData = characterData.Substring(0, characterData.Length - 1);

			sData += "&character_data=" + characterData;

			sData += "&premiumUser=" + (player.premiumUser ? 1 : 0);

			// Facebook ID Check
			if(BelviriaServiceFB.core.IsLoggedIn)
			{
				// Missing Facebook data is only logged. The request still goes out, just without
				// facebook_id.
				if(BelviriaServiceFB.core.userInfo != null)
				{
					if(!string.IsNullOrEmpty(BelviriaServiceFB.core.userInfo.Id))
					{
						sData += "&facebook_id=" + BelviriaServiceFB.core.userInfo.Id;
					}
					else
					{
						Debug.Log("BelviriaServiceFB.core.userInfo.Id is NULL");
					}
				}
				else
				{
					Debug.Log("BelviriaServiceFB.core.userInfo is NULL");
				}
			}

            if(BelviriaGameData.showLogs)
                Debug.Log(sData);

			// The reply comes back through OnWWWXMLDone, which routes it by "post.php" to
			// OnPostCharacterDataFinish.
			wwwXML.GetXml(SERVER_URL, "post.php", sData, string.Empty, OnWWWXMLDone);
		}
	}

	/// <summary>
	/// Requests the stored character data for the Google Play player and shows a loading dialog
	/// while it waits. When Google Play is not connected, it starts a connection through
	/// BelviriaServiceCenter and raises OnGetCharacterDataFinish with null instead of a reply.
	/// </summary>
	public void GetDataFromServer()
	{
        if(BelviriaGameData.showLogs)
            Debug.Log("Getting Data from Server");

        string sPlayerID = string.Empty;
        UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

        // In the editor the id stays empty, so the method only logs an error further down and no
        // callback is raised.
        if (Application.isEditor)
        {
            // iOS and Android specific libraries cannot run in the editor
        }
        else if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            connectionType = UserConnectionType.GOOGLE_PLAY;

            // The null-conditional operator turns a missing player into a null id, which the
            // IsNullOrEmpty check below catches. Instance itself is not checked here.
            sPlayerID = GooglePlayManager.Instance.player?.playerId;
        }
        else
        {
            if(BelviriaGameData.showLogs)
                Debug.Log("Google Play Not connected");

            BelviriaServiceCenter.core.Connect();
            // Subscribers must accept a null argument, because this path reports "not connected"
            // by passing null.
            OnGetCharacterDataFinish(null);
            return;
        }

        if (!string.IsNullOrEmpty(sPlayerID))
        {
            // Opens a loading dialog before the request goes out. This method does not close it.
            BelviriaDialogController.core.AddDialog(
                DIALOG_TYPE.LOADING,
                string.Empty,
                "Please Wait.\nRestoring Characters...",
                BelviriaDialogController.Submit.NONE,
                null,
                null,
                "Ok",
                "Cancel");

            wwwXML.GetXml(SERVER_URL, "get.php", "id=" + sPlayerID + "&type=" + (int)connectionType, string.Empty, OnWWWXMLDone);


        }
        else
        {
            if(BelviriaGameData.showLogs)
                Debug.Log("Get Data ERROR : id is empty");
        }
	}

	/// <summary>
	/// Submits a user-made level into a save slot. It needs a Google Play player id to send
	/// anything; the player name comes from Google Play, or from the procedural generator when that
	/// name is empty.
	/// </summary>
	public void PostLevelToServer(string levelName, string levelData, int slotIndex)
	{
		string sPlayerID = string.Empty;
		string playerName = string.Empty;

		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

        if(BelviriaGameData.showLogs)
            Debug.Log("Googleplay Status, Initialized : " + GooglePlayConnection.Instance.IsInitialized + ", Connected : " + GooglePlayConnection.Instance.IsConnected + ", Direct Condition : " + (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connectionType = UserConnectionType.GOOGLE_PLAY;
			
			sPlayerID = GooglePlayManager.Instance.player?.playerId;
			playerName = GooglePlayManager.Instance.player?.name;
		}

		// Runs whenever Google Play gave no name, including when it is not connected. In that case
		// the id is still empty, so the generated name is not sent.
		if(string.IsNullOrEmpty(playerName))
		{
			// REQUEST PROCEDURAL
			playerName = BelviriaProceduralNameGenerator.core.GetRandomPlayerName();
		}

        if(BelviriaGameData.showLogs)
            Debug.Log("Posting Level, sID : " + sPlayerID + " - NAME : " + playerName + " - WWXML Status : " + wwwXML);

		if(!string.IsNullOrEmpty(sPlayerID) && wwwXML != null && !string.IsNullOrEmpty(playerName))
		{
			// The name, level name and level data are escaped with Uri.EscapeDataString so that
			// "&" or "=" inside them cannot split the query into extra fields. The id and slot
			// index are appended as they are.
			string sData = "id="+sPlayerID + "&type="+((int)connectionType) + "&name="+Uri.EscapeDataString(playerName) + "&level_name="+Uri.EscapeDataString(levelName) + "&levelData="+Uri.EscapeDataString(levelData) + "&slot_index="+slotIndex;

			// Facebook ID Check
			if(BelviriaServiceFB.core.IsLoggedIn)
			{
				if(BelviriaServiceFB.core.userInfo != null)
				{
					if(!string.IsNullOrEmpty(BelviriaServiceFB.core.userInfo.Id))
					{
						sData += "&facebook_id=" + BelviriaServiceFB.core.userInfo.Id;

					}
					else
					{
						Debug.Log("BelviriaServiceFB.core.userInfo.Id is NULL");
					}
				}
				else
				{
					Debug.Log("BelviriaServiceFB.core.userInfo is NULL");
				}
			}

            if(BelviriaGameData.showLogs)
                Debug.Log(sData);

			wwwXML.GetXml(SERVER_URL, "submitLevel.php", sData, string.Empty, OnWWWXMLDone);
		}
	}

	// Local Random means : if the level list is empty, use random level data.
	// Global Random means : always use random level data.
	public void GetLevelFromServer(bool globalRandom = false)
	{
		// Fetches a level to play. globalRandom is sent as 1 or 0; the comments above describe
		// what the two modes mean. Unlike the post, delete and like methods, a connected session
		// with a null player only gets a null id here, and the guard below skips the request.
		string sPlayerID = string.Empty;

		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

        if(BelviriaGameData.showLogs)
            Debug.Log("Googleplay Status, Initialized : " + GooglePlayConnection.Instance.IsInitialized + ", Connected : " + GooglePlayConnection.Instance.IsConnected + ", Direct Condition : " + (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connectionType = UserConnectionType.GOOGLE_PLAY;
			
			sPlayerID = GooglePlayManager.Instance.player?.playerId;
		}

        if(BelviriaGameData.showLogs)
            Debug.Log("Getting Level, sID : " + sPlayerID + " GlobalRandom : " + globalRandom + " - WWXML Status : " + wwwXML);

		if(!string.IsNullOrEmpty(sPlayerID) && wwwXML != null)
		{			
			string sData = "id="+sPlayerID+ "&type="+((int)connectionType) + "&globalRandom="+(globalRandom ? 1 : 0);

			// Facebook ID Check
			if(BelviriaServiceFB.core.IsLoggedIn)
			{
				if(BelviriaServiceFB.core.userInfo != null)
				{
					if(!string.IsNullOrEmpty(BelviriaServiceFB.core.userInfo.Id))
					{
						sData += "&facebook_id=" + BelviriaServiceFB.core.userInfo.Id;
					}
					else
					{
						Debug.Log("BelviriaServiceFB.core.userInfo.Id is NULL");
					}
				}
				else
				{
					Debug.Log("BelviriaServiceFB.core.userInfo is NULL");
				}
			}

            if(BelviriaGameData.showLogs)
                Debug.Log(sData);

			wwwXML.GetXml(SERVER_URL, "getLevel.php", sData, string.Empty, OnWWWXMLDone);
		}
	}

	/// <summary>
	/// Asks the server to remove the level with levelID from slotIndex. The identity checks work
	/// the same way as in PostDataToServer: an early return when connected without an id, and a
	/// silent skip when not connected.
	/// </summary>
	public void DeleteLevel(int slotIndex, int levelID)
	{
		string sPlayerID = string.Empty;
		
		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

        if(BelviriaGameData.showLogs)
            Debug.Log("Googleplay Status, Initialized : " + GooglePlayConnection.Instance.IsInitialized + ", Connected : " + GooglePlayConnection.Instance.IsConnected + ", Direct Condition : " + (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connectionType = UserConnectionType.GOOGLE_PLAY;
			
			
			bool deleting = false;
			if(GooglePlayManager.Instance != null)
			{
				if(GooglePlayManager.Instance.player != null)
				{
					if(!string.IsNullOrEmpty(GooglePlayManager.Instance.player.playerId))
					{
						sPlayerID = GooglePlayManager.Instance.player.playerId;
						deleting = true;
					}
					else
					{
						Debug.Log("GooglePlayManager.Instance.player.playerId is NULL");
					}
				}
				else
				{
					Debug.Log("GooglePlayManager.Instance.player is NULL");
				}
			}
			else
			{
				Debug.Log("GooglePlayManager.Instance is NULL");
			}
			
			if(!deleting)return;
		}

        if(BelviriaGameData.showLogs)
            Debug.Log("Delete Level, sID : " + sPlayerID + " Slot Index : " + slotIndex + " - WWXML Status : " + wwwXML);

		if(!string.IsNullOrEmpty(sPlayerID) && wwwXML != null)
		{
			string sData = "id="+sPlayerID + "&type="+((int)connectionType) + "&slot_index="+slotIndex + "&level_id="+levelID;

			// Facebook ID Check
			if(BelviriaServiceFB.core.IsLoggedIn)
			{
				if(BelviriaServiceFB.core.userInfo != null)
				{
					if(!string.IsNullOrEmpty(BelviriaServiceFB.core.userInfo.Id))
					{
						// Unlike the earlier requests, this one also sends the escaped Facebook
						// display name. Uri.EscapeDataString throws ArgumentNullException if Name
						// is null.
						sData += "&facebook_id=" + BelviriaServiceFB.core.userInfo.Id + "&facebook_name=" + Uri.EscapeDataString(BelviriaServiceFB.core.userInfo.Name);
					}
					else
					{
						Debug.Log("BelviriaServiceFB.core.userInfo.Id is NULL");
					}
				}
				else
				{
					Debug.Log("BelviriaServiceFB.core.userInfo is NULL");
				}
			}

            if(BelviriaGameData.showLogs)
                Debug.Log(sData);

			wwwXML.GetXml(SERVER_URL, "deleteLevel.php", sData, string.Empty, OnWWWXMLDone);
		}

	}

	// Level ID is the level ID created on server database
	public void PostLikeLevel(int levelID)
	{
		// Records a like by this player on the server-side level id. The result arrives at
		// OnLikeLevelFinish.
		string sPlayerID = string.Empty;
		
		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

        if(BelviriaGameData.showLogs)
            Debug.Log("Googleplay Status, Initialized : " + GooglePlayConnection.Instance.IsInitialized + ", Connected : " + GooglePlayConnection.Instance.IsConnected + ", Direct Condition : " + (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connectionType = UserConnectionType.GOOGLE_PLAY;
			
			
			bool liking = false;
			if(GooglePlayManager.Instance != null)
			{
				if(GooglePlayManager.Instance.player != null)
				{
					if(!string.IsNullOrEmpty(GooglePlayManager.Instance.player.playerId))
					{
						sPlayerID = GooglePlayManager.Instance.player.playerId;
						liking = true;
					}
					else
					{
						Debug.Log("GooglePlayManager.Instance.player.playerId is NULL");
					}
				}
				else
				{
					Debug.Log("GooglePlayManager.Instance.player is NULL");
				}
			}
			else
			{
				Debug.Log("GooglePlayManager.Instance is NULL");
			}
			
			if(!liking)return;
		}

        if(BelviriaGameData.showLogs)
            Debug.Log("Like Level, sID : " + sPlayerID + " Level ID : " + levelID + " - WWXML Status : " + wwwXML);

		if(!string.IsNullOrEmpty(sPlayerID) && wwwXML != null)
		{
			string sData = "id="+sPlayerID + "&type="+((int)connectionType) + "&level_id="+levelID;

			// Facebook ID Check
			if(BelviriaServiceFB.core.IsLoggedIn)
			{
				if(BelviriaServiceFB.core.userInfo != null)
				{
					if(!string.IsNullOrEmpty(BelviriaServiceFB.core.userInfo.Id))
					{
						sData += "&facebook_id=" + BelviriaServiceFB.core.userInfo.Id + "&facebook_name=" + Uri.EscapeDataString(BelviriaServiceFB.core.userInfo.Name);
					}
					else
					{
						Debug.Log("BelviriaServiceFB.core.userInfo.Id is NULL");
					}
				}
				else
				{
					Debug.Log("BelviriaServiceFB.core.userInfo is NULL");
				}
			}

            if(BelviriaGameData.showLogs)
                Debug.Log(sData);

			wwwXML.GetXml(SERVER_URL, "likeLevel.php", sData, string.Empty, OnWWWXMLDone);
		}

	}

	/// <summary>
	/// Claims the reward for a server-side level id. It sends the same fields as PostLikeLevel, but
	/// to claimRewardLevel.php, so the reply is routed to OnClaimRewardLevelFinish.
	/// </summary>
	public void ClaimRewardLevel(int levelID)
	{
		string sPlayerID = string.Empty;
		
		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

        if(BelviriaGameData.showLogs)
            Debug.Log("Googleplay Status, Initialized : " + GooglePlayConnection.Instance.IsInitialized + ", Connected : " + GooglePlayConnection.Instance.IsConnected + ", Direct Condition : " + (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connectionType = UserConnectionType.GOOGLE_PLAY;
			
			
			bool claiming = false;
			if(GooglePlayManager.Instance != null)
			{
				if(GooglePlayManager.Instance.player != null)
				{
					if(!string.IsNullOrEmpty(GooglePlayManager.Instance.player.playerId))
					{
						sPlayerID = GooglePlayManager.Instance.player.playerId;
						claiming = true;
					}
					else
					{
						Debug.Log("GooglePlayManager.Instance.player.playerId is NULL");
					}
				}
				else
				{
					Debug.Log("GooglePlayManager.Instance.player is NULL");
				}
			}
			else
			{
				Debug.Log("GooglePlayManager.Instance is NULL");
			}
			
			if(!claiming)return;
		}

        if(BelviriaGameData.showLogs)
            Debug.Log("Like Level, sID : " + sPlayerID + " Level ID : " + levelID + " - WWXML Status : " + wwwXML);
		
		if(!string.IsNullOrEmpty(sPlayerID) && wwwXML != null)
		{
			string sData = "id="+sPlayerID + "&type="+((int)connectionType) + "&level_id="+levelID;
			
			// Facebook ID Check
			if(BelviriaServiceFB.core.IsLoggedIn)
			{
				if(BelviriaServiceFB.core.userInfo != null)
				{
					if(!string.IsNullOrEmpty(BelviriaServiceFB.core.userInfo.Id))
					{
						sData += "&facebook_id=" + BelviriaServiceFB.core.userInfo.Id + "&facebook_name=" + Uri.EscapeDataString(BelviriaServiceFB.core.userInfo.Name);
					}
					else
					{
						Debug.Log("BelviriaServiceFB.core.userInfo.Id is NULL");
					}
				}
				else
				{
					Debug.Log("BelviriaServiceFB.core.userInfo is NULL");
				}
			}

            if(BelviriaGameData.showLogs)
                Debug.Log(sData);

			wwwXML.GetXml(SERVER_URL, "claimRewardLevel.php", sData, string.Empty, OnWWWXMLDone);
		}
		
	}

	/// <summary>
	/// Reports the outcome of an online level: the result goes as isWon 1 or 0, and remainingHealth
	/// is sent as the raw integer.
	/// </summary>
	public void FinishOnlineLevel(int levelID, bool success, int remainingHealth)
	{
		string sPlayerID = string.Empty;
		
		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

        if(BelviriaGameData.showLogs)
            Debug.Log("Googleplay Status, Initialized : " + GooglePlayConnection.Instance.IsInitialized + ", Connected : " + GooglePlayConnection.Instance.IsConnected + ", Direct Condition : " + (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connectionType = UserConnectionType.GOOGLE_PLAY;
			
			
			bool checking = false;
			if(GooglePlayManager.Instance != null)
			{
				if(GooglePlayManager.Instance.player != null)
				{
					if(!string.IsNullOrEmpty(GooglePlayManager.Instance.player.playerId))
					{
						sPlayerID = GooglePlayManager.Instance.player.playerId;
						checking = true;
					}
					else
					{
						Debug.Log("GooglePlayManager.Instance.player.playerId is NULL");
					}
				}
				else
				{
					Debug.Log("GooglePlayManager.Instance.player is NULL");
				}
			}
			else
			{
				Debug.Log("GooglePlayManager.Instance is NULL");
			}
			
			if(!checking)return;
		}

        if(BelviriaGameData.showLogs)
            Debug.Log("Online Level Finish, sID : " + sPlayerID + " Level ID : " + levelID + " Success : " + success + " - WWXML Status : " + wwwXML);

		if(!string.IsNullOrEmpty(sPlayerID) && wwwXML != null)
		{
			string sData = "id="+sPlayerID + "&type="+((int)connectionType) + "&level_id="+levelID + "&isWon="+(success ? 1 : 0) + "&remainingHealth=" + remainingHealth;
			
			// Facebook ID Check
			if(BelviriaServiceFB.core.IsLoggedIn)
			{
				if(BelviriaServiceFB.core.userInfo != null)
				{
					if(!string.IsNullOrEmpty(BelviriaServiceFB.core.userInfo.Id))
					{
						sData += "&facebook_id=" + BelviriaServiceFB.core.userInfo.Id + "&facebook_name=" + Uri.EscapeDataString(BelviriaServiceFB.core.userInfo.Name);
					}
					else
					{
						Debug.Log("BelviriaServiceFB.core.userInfo.Id is NULL");
					}
				}
				else
				{
					Debug.Log("BelviriaServiceFB.core.userInfo is NULL");
				}
			}

            if (BelviriaGameData.showLogs)
                Debug.Log(sData);

			wwwXML.GetXml(SERVER_URL, "finishOnlineLevel.php", sData, string.Empty, OnWWWXMLDone);
		}

	}

	/// <summary>
	/// Sends a challenge for levelID to the player with targetFacebookID. The reply is routed to
	/// OnChallengeLevelFinish.
	/// </summary>
	public void ChallengeLevel(int levelID, int playerLevelID, string targetFacebookID)
	{
		string sPlayerID = string.Empty;
		
		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;

        if(BelviriaGameData.showLogs)
            Debug.Log("Googleplay Status, Initialized : " + GooglePlayConnection.Instance.IsInitialized + ", Connected : " + GooglePlayConnection.Instance.IsConnected + ", Direct Condition : " + (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED));
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connectionType = UserConnectionType.GOOGLE_PLAY;
			
			
			bool checking = false;
			if(GooglePlayManager.Instance != null)
			{
				if(GooglePlayManager.Instance.player != null)
				{
					if(!string.IsNullOrEmpty(GooglePlayManager.Instance.player.playerId))
					{
						sPlayerID = GooglePlayManager.Instance.player.playerId;
						checking = true;
					}
					else
					{
						Debug.Log("GooglePlayManager.Instance.player.playerId is NULL");
					}
				}
				else
				{
					Debug.Log("GooglePlayManager.Instance.player is NULL");
				}
			}
			else
			{
				Debug.Log("GooglePlayManager.Instance is NULL");
			}
			
			if(!checking)return;
		}

        if(BelviriaGameData.showLogs)
            Debug.Log("Challenge Level, sID : " + sPlayerID + " TargetFacebookID : " + targetFacebookID + " - WWXML Status : " + wwwXML);
		
		if(!string.IsNullOrEmpty(sPlayerID) && wwwXML != null)
		{
			// targetFacebookID is appended without escaping. playerLevelID is not part of the
			// query.
			string sData = "id="+sPlayerID + "&type="+((int)connectionType) + "&targetFacebookID="+targetFacebookID + "&level_id="+levelID;
			
			// Facebook ID Check
			if(BelviriaServiceFB.core.IsLoggedIn)
			{
				if(BelviriaServiceFB.core.userInfo != null)
				{
					if(!string.IsNullOrEmpty(BelviriaServiceFB.core.userInfo.Id))
					{
						sData += "&facebook_id=" + BelviriaServiceFB.core.userInfo.Id + "&facebook_name=" + Uri.EscapeDataString(BelviriaServiceFB.core.userInfo.Name);
					}
					else
					{
						Debug.Log("BelviriaServiceFB.core.userInfo.Id is NULL");
					}
				}
				else
				{
					Debug.Log("BelviriaServiceFB.core.userInfo is NULL");
				}
			}

            if(BelviriaGameData.showLogs)
                Debug.Log(sData);

			wwwXML.GetXml(SERVER_URL, "challengeLevel.php", sData, string.Empty, OnWWWXMLDone);
		}
		
	}

	/// <summary>
	/// Fetches server constants without any sign-in check. The id field is sent as the literal "x".
	/// </summary>
	public void GetConstantFromServer()
	{
		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;
		wwwXML.GetXml(SERVER_URL, "constant.php", "id=x&type="+((int)connectionType), string.Empty, OnWWWXMLDone);
	}

	public void GetExclusiveRewardFromServer(string display_name)
	{
		UserConnectionType connectionType = UserConnectionType.GOOGLE_PLAY;
		Debug.Log("Display Name : " + display_name);
		// display_name must not be null, because Uri.EscapeDataString throws ArgumentNullException
		// on null.
		wwwXML.GetXml(SERVER_URL, "exclusiveReward.php", "id=x&display_name=" + Uri.EscapeDataString(display_name) + "&type="+((int)connectionType), string.Empty, OnWWWXMLDone);
	}

	public void ClaimExclusiveRewardFromServer(int rewardID)
	{
		// Sends only the reward id, with no player, type or Facebook fields.
		wwwXML.GetXml(SERVER_URL, "claimExclusiveReward.php", "reward_id=" + rewardID, string.Empty, OnWWWXMLDone);
	}

	/// <summary>
	/// The single completion callback passed to every GetXml call. It compares wwwXML's last URL
	/// against each endpoint name in turn and raises only the first match, passing the parsed root
	/// XML.
	/// </summary>
	public void OnWWWXMLDone()
	{
		// Contains is an ordinal, case-sensitive match, and the first match wins, so endpoint
		// names must not be substrings of one another. "get.php" does not match "getLevel.php"
		// because "Level" sits between "get" and ".php", and "exclusiveReward.php" does not match
		// "claimExclusiveReward.php" because of the capital E. A new endpoint has to keep this
		// rule or it will be routed to the wrong Action.
		if(wwwXML.GetLastURL().Contains("get.php"))
		{
			OnGetCharacterDataFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("post.php"))
		{
			OnPostCharacterDataFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("submitLevel.php"))
		{
			OnSubmitLevelFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("getLevel.php"))
		{
			OnGetLevelFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("constant.php"))
		{
			OnGetConstantFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("likeLevel.php"))
		{
			OnLikeLevelFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("deleteLevel.php"))
		{
			OnDeleteLevelFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("challengeLevel.php"))
		{
			OnChallengeLevelFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("finishOnlineLevel.php"))
		{
			OnOnlineLevelFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("claimRewardLevel.php"))
		{
			OnClaimRewardLevelFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("exclusiveReward.php"))
		{
			// A URL that matches none of these names raises no Action at all, so its subscribers
			// are never called.
			OnExclusiveRewardFinish(wwwXML.GetRootXML());
		}
		else if(wwwXML.GetLastURL().Contains("claimExclusiveReward.php"))
		{
			OnClaimExclusiveRewardFinish(wwwXML.GetRootXML());
		}
	}
}

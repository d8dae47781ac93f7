using UnityEngine;
using System;
using System.Collections;
using PathologicalGames;
using ANMiniJSON;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// This script controls the Facebook friend menu.
/// </summary>

public class BelviriaMenuFriend : BelviriaCustomDialog
{
	public Transform friendListGO;
	public RawImage profilePict;
	public Text profileName;
	public Text loadingFriendInfo;
	public Color ganjilColor = Color.white;
	public Color genapColor = Color.white;
	public ScrollRect friendScrollView;
	public Transform friendListContainer;
	public GameObject connectedPanel;
	public GameObject disconnectedPanel;
	
	// isFBProcessing = is Facebook Processing (contacting to Facebook SDK server)
	// used to disable on (some) click events on the menu
	public bool IsFBProcessing = false; 
	public bool IsFBConnected = false;
	
	// class object used to add Friend List
	private SpawnPool uiPool;
	/// <summary>
	/// Null means no friend rows are spawned. FixedUpdate skips its work while this is null. Row i
	/// always belongs to entry i of the service's friend list.
	/// </summary>
	private BelviriaFBFriendList[] friendList = null;

	private void Awake()
	{
		if (uiPool == null)
			uiPool = PoolManager.Pools["UI"];
	}

	// Turn on the panel based on Facebook Connect status //
	public override void Activate ()
	{ 
		// set trigger status
		IsFBProcessing = false;

		// check status
		if (BelviriaServiceFB.core.IsLoggedIn)
			Connected();
		else
			Disconnected();
	}

	/// <summary>
	/// Ignored while IsFBProcessing is true, so the menu cannot close in the middle of a login or
	/// logout.
	/// </summary>
	public override void Deactivate ()
	{
		// return if we're doing some communication with Facebook
		if (IsFBProcessing) 
			return;
		
		// normal hide and animation process
		base.Deactivate ();

		// remove friend list object
		this.RemovePreviousFriendList();

		// play sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
	}

	// Trigger for button "connect with Facebook"
	public void ConnectWithFBTriggered ()
	{
		// stop if Facebook is contacting to server
		if (IsFBProcessing)
			return;

		// set facebook authentication process started
		IsFBProcessing = true;

		// play select sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
		
		// subscribe to event
		BelviriaServiceFB.OnAuthCompleteAction += OnAuth;

		// do authentication
		BelviriaServiceFB.core.Login();
	}

	// Trigger for button "disconnect from Facebook"
	public void DisconnectFromFBTriggered ()
	{
		// stop if Facebook is contacting to server
		if (IsFBProcessing)
			return;

		// add dialog
		BelviriaDialogController.core.AddDialog(BelviriaDialogType.YESNO, string.Empty, "Disconnect from Facebook?", BelviriaDialogController.YESNO,
			this.DisconnectConfirm, null);
		
		// play select sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
	}

	// Trigger for button "send Facebook request"
	public void InviteFriendButtonTriggered ()
	{
		// stop if Facebook is contacting to server
		if (IsFBProcessing)
			return;

		// subscribe to event
		BelviriaServiceFB.OnInviteComplete += this.HandleResultInvite;

		// do request
		BelviriaServiceFB.core.InviteFriends();

		// play select sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
	}

	#region [ HANDLER METHOD ]

	// Handler Methods

	private void HandleResultInvite (Facebook.Unity.IResult result) {

		// unsubscribe event
		BelviriaServiceFB.OnInviteComplete -= this.HandleResultInvite;

		// With an empty raw result nothing is parsed and nothing is rewarded.
		if (!string.IsNullOrEmpty(result.RawResult))
		{
			if (BelviriaGameData.showLogs) Debug.Log(result.RawResult);
			var dict = Json.Deserialize(result.RawResult) as IDictionary;
			bool success = false;
			int callbackID = -1;
			// If a key is missing, its default stays: success false, callbackID -1. Only a true
			// didComplete grants the bonus.
			if (dict.Contains("didComplete"))
			{
				success = Convert.ToBoolean(dict["didComplete"]);
			}
			if (dict.Contains("callback_id"))
			{
				// The callback id is only logged.
				callbackID = int.Parse(Convert.ToString(dict["callback_id"]));
			}
			if (BelviriaGameData.showLogs) Debug.Log("Success : " + success + " - Callback ID : " + callbackID);

			if (success)
			{
				if (BelviriaGameData.showLogs) Debug.Log("Invite Friend Success! Rewarding Players");

				// Give coin
				BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
				// The bonus is added once per completed invite result and saved immediately.
				playerData.coins += BelviriaGameData.INVITE_FRIEND_COIN_BONUS;
				playerData.SavePlayerData();

				// Refresh coin in UI
				MainMenu.core.RefreshAllCoinInfo();
				
				// Notify to player
				BelviriaDialogController.core.AddDialog(BelviriaDialogType.OKCANCEL, string.Empty, 
				                                    "Thank you for sharing\nYou have rewarded " + BelviriaGameData.INVITE_FRIEND_COIN_BONUS + " coins", 
				                                    BelviriaDialogController.OK, null, null);

				// play coin SFX
				if (BelviriaResource.instance != null) 
					BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);

				// Analytics
				BelviriaServiceAnalytics.core.Log("InviteFriend_Complete", "-");
			}
		}
	}

	// used by DisconnectFromFBTriggered
	private void DisconnectConfirm ()
	{
		// lock FB request activity
		IsFBProcessing = true;

		// subscribe to event
		BelviriaServiceFB.OnLogOut += OnLogOut;

		// do logout
		BelviriaServiceFB.core.Logout();
	}

	/// <summary>
	/// Unsubscribes first, so a later auth event does not run this handler again.
	/// </summary>
	private void OnAuth (Facebook.Unity.IResult result)
	{
		// unsubscribe event
		BelviriaServiceFB.OnAuthCompleteAction -= OnAuth;

		// play sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
		
		// check login status
		if (BelviriaServiceFB.core.IsLoggedIn)
		{
			// show connected panel
			Connected();

			// analytics
			BelviriaServiceAnalytics.core.Log("FB_Login", "-");
		}
		else Disconnected();
	}

	/// <summary>
	/// Clears the old rows before the friend info is requested again, so a reconnect does not leave
	/// duplicate rows in the container.
	/// </summary>
	private void Connected ()
	{
		disconnectedPanel.SetActive(false);
		connectedPanel.SetActive(true);
		base.Activate();
		this.IsFBConnected = true;
		this.RemovePreviousFriendList();

		// load user info
		if (BelviriaServiceFB.core.userInfo == null || BelviriaServiceFB.core.userTexture == null)
		{
			// subscribe event
			BelviriaServiceFB.OnPlayerInfoLoaded += OnPlayerInfoLoaded;
			// Both events are subscribed, but only the picture handler calls LoadComplete. The
			// processing lock stays set until the picture arrives.
			BelviriaServiceFB.OnPlayerPictureLoaded += OnPlayerPictureLoaded;
			
			// request load user info
			BelviriaServiceFB.core.LoadUserInfo();
		}
		else
		{
			// The user info and texture are already cached, so the lock is released at once.
			this.LoadComplete();
		}
		
		// show loading text
		loadingFriendInfo.gameObject.SetActive(true);

		// subscribe event
		BelviriaServiceFB.OnPlayerFriendInfoLoaded += OnPlayerFriendInfoLoaded;
		
		// request load friend info
		BelviriaServiceFB.core.LoadFriendInfo(50); // limit can be set above 25
		
		// reset scroll position
		this.friendScrollView.normalizedPosition = new Vector2(0, 1);
	}

	/// <summary>
	/// This is the single place where a successful login releases the lock and clears the waiting
	/// dialogs.
	/// </summary>
	private void LoadComplete ()
	{
		// remove all dialogs
		BelviriaDialogController.core.RemoveAllDialog();

		// release lock for facebook request activity
		this.IsFBProcessing = false;
	}

	private void OnLogOut ()
	{
		// unsubscribe event
		BelviriaServiceFB.OnLogOut -= OnLogOut;
		
		// reset UI
		this.Disconnected();
		
		// release lock for facebook request activity
		this.IsFBProcessing = false;
	}

	/// <summary>
	/// Always clears IsFBProcessing, so a logged-out Activate or a failed login leaves the buttons
	/// usable.
	/// </summary>
	private void Disconnected ()
	{
		connectedPanel.SetActive(false);
		disconnectedPanel.SetActive(true);
		base.Activate();
		this.IsFBConnected = false;
		this.IsFBProcessing = false;
		this.RemovePreviousFriendList();
	}

	private void OnPlayerInfoLoaded (Facebook.Unity.IGraphResult result)
	{
		// unsubscribe event
		BelviriaServiceFB.OnPlayerInfoLoaded -= OnPlayerInfoLoaded;

		if (BelviriaServiceFB.core.userInfo != null)
		{
			profileName.text = "Hello, " + BelviriaServiceFB.core.userInfo.FirstName;

			// Create and Update Database
			if (BelviriaMysqlConnector.core != null)
			{
				BelviriaMysqlConnector.core.PostDataToServer();
			}
		}
	}

	private void OnPlayerPictureLoaded (Facebook.Unity.IGraphResult result)
	{
		// unsubscribe event
		BelviriaServiceFB.OnPlayerPictureLoaded -= OnPlayerPictureLoaded;

		if (BelviriaServiceFB.core.userTexture != null)
		{
			// show image data
			profilePict.texture = BelviriaServiceFB.core.userTexture;
		}

		// notify loading complete
		this.LoadComplete();
	}

	// for friend info
	// remove all previous friend list
	private void RemovePreviousFriendList() {
		
		// A null list is the empty state and needs no despawn.
		if (friendList != null)
		{
			int count = friendList.Length;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					if (this.friendList[i] != null)
					{
						uiPool.Despawn(this.friendList[i].transform);
						this.friendList[i] = null;
					}
				}
			}
			this.friendList = null;
		}
	}

	/// <summary>
	/// Profile pictures load asynchronously, so they are polled here. Each row's texture is set
	/// only once, while it is still null. This relies on row i matching friends[i].
	/// </summary>
	private void FixedUpdate()
	{
		if (BelviriaServiceFB.core.IsLoggedIn && this.friendList != null)
		{
			List<BelviriaFBUserInfo> friends = BelviriaServiceFB.core.friendList;
			if (friends != null)
			{
				int count = friends.Count;
				if (count > 0)
				{
					for (int i = 0; i < count; i++)
					{
						if (friends[i].ProfilePicture != null && this.friendList[i] != null && this.friendList[i].profPict.texture == null)
						{
							this.friendList[i].profPict.texture = friends[i].ProfilePicture;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// With zero friends no rows are built. The loading text is hidden in every case.
	/// </summary>
	private void OnPlayerFriendInfoLoaded (Facebook.Unity.IGraphResult result)
	{
		// unsubscribe event
		BelviriaServiceFB.OnPlayerFriendInfoLoaded -= OnPlayerFriendInfoLoaded;
		
		List<BelviriaFBUserInfo> friends = BelviriaServiceFB.core.friendList;
		if (friends != null)
		{
			int count = friends.Count;
			if (count > 0)
			{
				// Sized to the friend count so the indexes line up with friends[i].
				friendList = new BelviriaFBFriendList[count];
				for (int i = 0; i < count; i++)
				{
					BelviriaFBFriendList flist = uiPool.Spawn(friendListGO).GetComponent<BelviriaFBFriendList>();
					flist.transform.SetParent(friendListContainer, false);
					flist.playerName.text = friends[i].Name;
                    flist.playerName.FilterNameByDots(21);

					// give zebra effect
					if (i % 2 == 0)
					{
						// Rows 0, 2, 4 get genapColor; rows 1, 3, 5 get ganjilColor.
						flist.bg.color = genapColor;
					}
					else
					{
						flist.bg.color = ganjilColor;
					}
					
					// request to load player image
					friends[i].LoadProfileImage();

					// add to list
					friendList[i] = flist;
				}
			}
		}

		// clear value
		friends = null;

		// hide loading text
		loadingFriendInfo.gameObject.SetActive(false);
	}

	#endregion
}

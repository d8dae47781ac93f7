/*
 * Wraps the Facebook SDK for the menus. Awake publishes the instance and starts SDK initialization
 * if it is not done yet. Each request ends in a private handler that stores what came back, logs
 * failures when logs are on, and then fires one of the static actions. LoadUserInfo chains two
 * calls: the profile fields build userInfo, then the 128 pixel picture fills userTexture. Logout
 * clears userInfo, userTexture and friendList before firing OnLogOut.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

// Facebook: login, player info and picture, friends and invites
public class BelviriaServiceFB : MonoBehaviour {

	public static BelviriaServiceFB core;

	// the menus subscribe to these
	public static Action<IResult> OnAuthCompleteAction = delegate(IResult a) {};
	/// <summary>
	/// Each action starts as an empty delegate, so the handlers can invoke it without a null check
	/// even when no menu has subscribed.
	/// </summary>
	public static Action<IResult> OnInviteComplete = delegate(IResult a) {};
	public static Action<IGraphResult> OnPlayerInfoLoaded = delegate(IGraphResult a) {};
	public static Action<IGraphResult> OnPlayerPictureLoaded = delegate(IGraphResult a) {};
	public static Action<IGraphResult> OnPlayerFriendInfoLoaded = delegate(IGraphResult a) {};
	public static Action OnLogOut = delegate() {};

	public BelviriaFBUserInfo userInfo;
	public Texture2D userTexture;
	public List<BelviriaFBUserInfo> friendList;

	public string inviteTitle = "Cute Forager";
	public string inviteMessage = "Come and play Cute Forager with me!";

	void Awake()
	{
		core = this;

		// Initialization runs only while the SDK is not yet initialized, so a later instance only
		// republishes core.
		if(!FB.IsInitialized)
		{
			FB.Init(InitComplete);
		}
	}

	private void InitComplete()
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Facebook Initialized, Logged In : " + FB.IsLoggedIn);
	}

	public bool IsLoggedIn
	{
		get { return FB.IsLoggedIn; }
	}

	public void Login()
	{
		FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, AuthComplete);
	}

	private void AuthComplete(ILoginResult result)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Facebook Login : " + result.RawResult);

		OnAuthCompleteAction(result);
	}

	public void Logout()
	{
		FB.LogOut();

		userInfo = null;
		userTexture = null;
		friendList = null;

		OnLogOut();
	}

	// player info, then the player's picture
	public void LoadUserInfo()
	{
		FB.API("/me?fields=id,name,first_name", HttpMethod.GET, UserInfoLoaded);
	}

	private void UserInfoLoaded(IGraphResult result)
	{
		if(string.IsNullOrEmpty(result.Error))
		{
			IDictionary<string, object> dict = result.ResultDictionary;
			userInfo = new BelviriaFBUserInfo(Convert.ToString(dict["id"]), Convert.ToString(dict["name"]), Convert.ToString(dict["first_name"]));
		}
		else if(BelviriaGameData.showLogs)
		{
			Debug.Log("Load User Info Failed : " + result.Error);
		}

		// This fires whether or not the info loaded, and before the picture request, so listeners
		// must check the result's Error. On failure userInfo keeps its previous value.
		OnPlayerInfoLoaded(result);

		FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, UserPictureLoaded);
	}

	private void UserPictureLoaded(IGraphResult result)
	{
		if(string.IsNullOrEmpty(result.Error) && result.Texture != null)
		{
			userTexture = result.Texture;
		}
		else if(BelviriaGameData.showLogs)
		{
			Debug.Log("Load User Picture Failed : " + result.Error);
		}

		OnPlayerPictureLoaded(result);
	}

	public void LoadFriendInfo(int limit)
	{
		// The limit goes straight into the query, so 25 gives "&limit=25".
		FB.API("/me/friends?fields=id,name,first_name&limit=" + limit, HttpMethod.GET, FriendInfoLoaded);
	}

	private void FriendInfoLoaded(IGraphResult result)
	{
		if(string.IsNullOrEmpty(result.Error))
		{
			friendList = new List<BelviriaFBUserInfo>();

			// A missing or non-list data entry leaves friendList empty but not null after a
			// successful reply.
			List<object> data = result.ResultDictionary["data"] as List<object>;
			if(data != null)
			{
				foreach(object item in data)
				{
					IDictionary<string, object> friend = item as IDictionary<string, object>;
					friendList.Add(new BelviriaFBUserInfo(Convert.ToString(friend["id"]), Convert.ToString(friend["name"]), Convert.ToString(friend["first_name"])));
				}
			}

			if(BelviriaGameData.showLogs)
				Debug.Log("Facebook Friends Loaded : " + friendList.Count);
		}
		else if(BelviriaGameData.showLogs)
		{
			Debug.Log("Load Friend Info Failed : " + result.Error);
		}

		OnPlayerFriendInfoLoaded(result);
	}

	public void InviteFriends()
	{
		FB.AppRequest(inviteMessage, title: inviteTitle, callback: InviteFriendsComplete);
	}

	private void InviteFriendsComplete(IAppRequestResult result)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Invite Friends : " + result.RawResult);

		OnInviteComplete(result);
	}
}

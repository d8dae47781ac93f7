/*
 * Holds a Facebook user's id and names, and fetches a 64 by 64 square profile picture through the
 * Graph API when asked. The stored texture and the loading flag stop repeated requests. Any reply
 * clears the flag, so after a failed load a later call can try again.
 */
using UnityEngine;
using Facebook.Unity;

// A Facebook user (the player or a friend) and the profile picture
public class BelviriaFBUserInfo {

	public string Id { get; private set; }
	public string Name { get; private set; }
	public string FirstName { get; private set; }
	public Texture2D ProfilePicture { get; private set; }

	private bool loadingPicture;

	public BelviriaFBUserInfo(string id, string name, string firstName)
	{
		Id = id;
		Name = name;
		FirstName = firstName;
	}

	public void LoadProfileImage()
	{
		if(ProfilePicture != null || loadingPicture)
			return;

		loadingPicture = true;
		FB.API("/" + Id + "/picture?type=square&height=64&width=64", HttpMethod.GET, ProfileImageLoaded);
	}

	private void ProfileImageLoaded(IGraphResult result)
	{
		loadingPicture = false;

		if(string.IsNullOrEmpty(result.Error) && result.Texture != null)
		{
			ProfilePicture = result.Texture;
		}
		else if(BelviriaGameData.showLogs)
		{
			Debug.Log("Load Profile Image Failed : " + Name + " - " + result.Error);
		}
	}
}

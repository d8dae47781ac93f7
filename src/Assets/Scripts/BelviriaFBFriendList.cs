/*
 * List row for a Facebook friend, showing a profile texture and a player name set from outside.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;

public class BelviriaFBFriendList : BelviriaMenuList {

    public Image bg;
    public RawImage profPict;
    public Text playerName;
    
    public void SetProfPict(Texture2D tex)
    {
        profPict.texture = tex;
    }

    public void SetPlayerName(string pName)
    {
        playerName.text = pName;
    }

 
}

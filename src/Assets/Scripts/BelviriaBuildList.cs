/*
 * Holds one row of the list of player-built levels. SetLevelData fills the row from a server
 * record, and SetEmpty turns it into a blank slot; IsExist tells the two apart. The level string
 * is split into layout, object data, hint and camera size. The win and lose entries are only
 * counted, and a nonzero lose count shows the reward badge. Selected and Deselected tint the main
 * button on top of the empty base behaviour.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;

public class BelviriaBuildList : BelviriaMenuList {

    public BelviriaMenuBuildLevel   buildLevel;
    public Text listNumber;
    public Text levelName;
    /// <summary>
    /// Set from the record by SetLevelData and reset to -1 by SetEmpty.
    /// </summary>
    public int levelID;
    public Image likeImg;
    public Text likeLabel;
    public BelviriaBouncyNotif rewardNotif;
    public Button mainBtn;

    public bool IsExist;
    public int slotIndex = -1;
    // activeLevel datas
    public string levelData;
    public string objectData;
    public string hint;
    public float orthoSize;
    public int totalWinPlayer;
    public int totalLosePlayer;

    public void SetLevelData (int _levelID, string _levelName, string _levelData, int _likes, string _playerWinData, string _playerLoseData)
    {
        totalLosePlayer = 0;
        totalWinPlayer = 0;
        likeImg.gameObject.SetActive(true);
        levelID = _levelID;
        // The string needs at least four ':'-separated parts, the layout that ExecuteSubmitLevel
        // in BelviriaSubmitPanel writes. For example "A:B:C:5.5" gives levelData A, objectData B,
        // hint C and orthoSize 5.5. The size is parsed with the invariant culture, so '.' is the
        // decimal mark on every device locale.
        string[] dataParts = _levelData.Split(':');
        levelData = dataParts[0];
        objectData = dataParts[1];
        hint = dataParts[2];
        orthoSize = float.Parse(dataParts[3], System.Globalization.CultureInfo.InvariantCulture);
        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Build List Data : " + _levelName + " - " + levelData + " - " + objectData + " - " + hint + " - " + orthoSize);
        }
        
        levelName.text = _levelName;
        likeLabel.text = _likes.ToString();
        // Counts '~'-separated entries: "p1~p2~p3" gives 3 and a single entry with no '~' gives 1.
        // Null or empty leaves the count at the 0 set above.
        if (!string.IsNullOrEmpty(_playerWinData))
        {
            string[] players = null;
            if (_playerWinData.Contains("~"))
            {
                players = _playerWinData.Split('~');
            }
            else
            {
                players = new string[1];
                players[0] = _playerWinData;
            }
            
            if (players != null)
            {
                totalWinPlayer = players.Length;
            }
        }

        if (!string.IsNullOrEmpty(_playerLoseData))
        {
            string[] players = null;
            if (_playerLoseData.Contains("~"))
            {
                players = _playerLoseData.Split('~');
            }
            else
            {
                players = new string[1];
                players[0] = _playerLoseData;
            }

            if (players != null)
            {
                totalLosePlayer = players.Length;
            }
        }

        // The badge follows only the lose count; wins do not affect it.
        if (totalLosePlayer > 0)
        {
            rewardNotif.Activate();
        }
        else
        {
            rewardNotif.Deactivate();
        }
        IsExist = true;
    }

    public void SetNumber(int i)
    {
        listNumber.text = i +".";
    }

    public override void Selected()
    {
        base.Selected();
        mainBtn.image.color = new Color32(255, 241, 161, 255);
    }

    public override void Deselected()
    {
        base.Deselected();
        mainBtn.image.color = Color.white;
        
    }

    public void SetEmpty()
    {
        totalLosePlayer = 0;
        totalWinPlayer = 0;
        levelData = string.Empty;
        objectData = string.Empty;
        levelID = -1;
        likeImg.gameObject.SetActive(false);
        likeLabel.text = string.Empty;
        levelName.text = "[EMPTY]";
        rewardNotif.Deactivate();
        IsExist = false;
    }
}

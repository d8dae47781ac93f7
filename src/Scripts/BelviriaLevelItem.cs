/*
 * UI palette entry carrying a tile type and an id. Selected and Deselected only toggle its
 * highlight background.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaLevelItem : MonoBehaviour {
    public int tileType;
    public int tileID;

    public Image selectedBG;

    public void Selected() {
        selectedBG.gameObject.SetActive(true);
    }

    public void Deselected() {
        selectedBG.gameObject.SetActive(false);
    }

}

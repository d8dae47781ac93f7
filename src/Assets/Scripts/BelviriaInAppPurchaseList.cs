/*
 * List row for a coin pack, showing a price string and a reward amount followed by the postfix.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;

public class BelviriaInAppPurchaseList : BelviriaMenuList {

    public Text priceText;
    public Text nameText;

    public int reward;
    public float usdPrice;
    public string postfix = "Coins";

    public void SetName(string val)
    {
        nameText.text = val;
        // Formatting runs before the postfix is appended, so it sees only the number.
        nameText.ConvertToMoneyFormat();
        nameText.text += " " + postfix;
    }
    public void SetPrice(string val)
    {
        priceText.text = val;
    }

    public void SetReward(int reward)
    {
        this.reward = reward;
        SetName(reward.ToString());
    }
}

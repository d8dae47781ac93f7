/*
 * Runs the level-complete dialog. Activate sets the title, spawns the current character from the
 * shop with looping squash and bob tweens, and spins two stars into place. Deactivate kills those
 * tweens, restores start positions and destroys the spawned character. GetCoinReward is called
 * separately to float a coin gain up the dialog. FixedUpdate checks the ad service, the bonus
 * timer and the saved coin count every physics step to keep the three reward buttons and their
 * labels current.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaGameOver : BelviriaCustomDialog
{
    public BelviriaGameMgr gameMgr;
	
    public GameObject lightFx;
    public Text levelTitle;
    public Color rewardTextColor = Color.white;

    public Button watchAdsBtn;

    public RectTransform coinInfoTransform;
    public Text coinRewardText;
    public RectTransform coinRewardTransform;

    public Image freeCoinBG;
    public Button freeCoinBtn;
    public Text freeCoinText;

    public Image freeCharacterBG;
    public Button freeCharacterBtn;
    public Text freeCharacterText;

    public Transform starLeft;
    public Transform starRight;

    public BelviriaMenuShop menuShop;
    private BelviriaCharacterList curUsedCharacterList;
    public Transform characterContainer;
	
	/// <summary>
	/// Online mode takes priority over finalLevel. For example, chapter 2, level 5 offline gives
	/// "Chapter 2" and "Level 5 Completed" on two lines.
	/// </summary>
	public void Activate(int chapter, int level, bool finalChapter = false, bool finalLevel = false, bool onlineMode = false, string onlineName = "")
	{
		base.Activate();
		
        lightFx.SetActive(true);

        if (onlineMode == false)
        {
            if (finalLevel == false)
            {
                levelTitle.text = "Chapter " + chapter + "\nLevel " + level + " Completed";
            }
            else
            {
                levelTitle.text = "Chapter " + chapter + "\nFinal Level Completed";
            }
        }
        else
        {
            levelTitle.text = onlineName + "'s Level\nCompleted";
        }
        
        // Slides the coin panel down from the Y of 40 that Deactivate restores.
        coinInfoTransform.DOAnchorPosY(-60f, 0.3f);

        curUsedCharacterList = menuShop.InstantiateCharacterListObject(BelviriaUserData.GetSelectedPlayerData().usedCharacterID, characterContainer);
        curUsedCharacterList.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 159.7f);
        curUsedCharacterList.gameObject.SetActive(true);
        curUsedCharacterList.transform.localScale = Vector3.one;
        // Both loops repeat forever (-1), so Deactivate must kill them before destroying the
        // object.
        curUsedCharacterList.transform.DOScale(new Vector3(1.05f, 0.9f, 1f), 0.4f).SetLoops(-1, LoopType.Yoyo);
        curUsedCharacterList.GetComponent<RectTransform>().DOAnchorPosY(151.7f, 0.4f).SetLoops(-1, LoopType.Yoyo);

        // The stars start almost upside down, then bounce back upright after a 0.3 s delay.
        starLeft.transform.eulerAngles = new Vector3(0f, 0f, -175f);
        starRight.transform.eulerAngles = new Vector3(0f, 0f, 175f);

        starLeft.transform.DORotate(Vector2.zero, 1f).SetEase(Ease.OutBounce).SetDelay(0.3f);
        // FastBeyond360 turns this star through the raw angle difference instead of taking the
        // shortest path.
        starRight.transform.DORotate(Vector2.zero, 1f, RotateMode.FastBeyond360).SetEase(Ease.OutBounce).SetDelay(0.3f);
    }
	
	public override void Deactivate()
	{
		base.Deactivate();
		
        DOTween.Kill(coinInfoTransform);
        coinInfoTransform.anchoredPosition = new Vector2(-25.7f, 40f);

        lightFx.SetActive(false);

        DOTween.Kill(coinRewardText);
        DOTween.Kill(coinRewardTransform);
        DOTween.Kill(starLeft.transform);
        DOTween.Kill(starRight.transform);

        // This is null after an earlier Deactivate, so repeated calls skip this cleanup.
        if (curUsedCharacterList != null)
        {
            DOTween.Kill(curUsedCharacterList.transform);
            DOTween.Kill(curUsedCharacterList.GetComponent<RectTransform>());
            Destroy(curUsedCharacterList.gameObject);
            curUsedCharacterList = null;
        }
	}

    public void GetCoinReward(int val)
    {
        // A value of -1 means no reward and only hides the text.
        if (val != -1)
        {
            coinRewardText.gameObject.SetActive(true);
            // Restores full opacity, which the fade from an earlier reward left at zero.
            coinRewardText.color = rewardTextColor;
            coinRewardText.text = "+ " + val + " Coins";
            coinRewardTransform.anchoredPosition = new Vector2(0f, 30f);
            // The text rises from Y 30 to 420 over 4 s and fades during the last 0.5 s, so the
            // move and the fade end together.
            coinRewardTransform.DOAnchorPosY(420f, 4f);
            coinRewardText.DOFade(0f, 0.5f).SetDelay(3.5f);
        }
        else
        {
            coinRewardText.gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
		if (BelviriaServiceVideoAds.core != null) 
		{
			if (BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo")) 
			{
				// Writes only when the state changes, since this runs every physics step.
				if (watchAdsBtn.interactable == false) 
				{
					watchAdsBtn.interactable = true;
				}
			}
			else
			{
				if (watchAdsBtn.interactable == true)
				{
					watchAdsBtn.interactable = false;
				}
			}
		}

        if (BelviriaCoinBonusTimer.core != null)
        {
            // While the timer value is above zero, the label shows it formatted and the button is
            // locked.
            if (BelviriaCoinBonusTimer.core.timeElapsed > 0f)
            {
                freeCoinText.text = "Free Rewards <color='#68ECFFFF'>(" + BelviriaCoinBonusTimer.core.GetElapsedWithTimeFormat() + ")</color>";
                freeCoinBtn.interactable = false;
            }
            else
            {
                freeCoinText.text = "Free Rewards";
                freeCoinBtn.interactable = true;
            }
        }

        int coins = BelviriaUserData.GetSelectedPlayerData().coins;

        if (coins < BelviriaGameData.WIN_CHARACTER_PRICE)
        {
            // Shows the shortfall: a player 180 coins short sees "180 Coins to go".
            freeCharacterText.text = "<color='#FFFF41FF'>" + (BelviriaGameData.WIN_CHARACTER_PRICE - coins) + " Coins</color> to go";
            freeCharacterBtn.interactable = false;
        }
        else
        {
            freeCharacterText.text = "Win A Character\n<color='#FFFF41FF'>(" + BelviriaGameData.WIN_CHARACTER_PRICE + " Coins)</color>";
            freeCharacterBtn.interactable = true;
        }
    }
}

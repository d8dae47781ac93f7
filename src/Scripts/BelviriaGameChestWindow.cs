/*
 * Lucky spin-wheel window, plus a small daily reward data holder. Activate hides the calling
 * screen and resets the buttons, the spin overlay and the effect scale. Spin starts the wheel only
 * when it is idle, locks the buttons, fades the overlay, starts the coin-bonus timer and counts
 * the event. The wheel then calls SpinComplete with the reward, which re-enables the coin buttons,
 * queues a notice, credits coins or hints, saves and unlocks closing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaGameChestWindow : BelviriaCustomDialog {

	public BelviriaRoulleteSpiningWheel spiningWheel;
	public Button spinBtn;
	public CanvasGroup spinCanvas;
	public Image effectImg;
	public Button closeBtn;
	private GameObject lastActivateGameObject;
    public Button coinButton;
    public Button coinPlusButton;

	public void Activate(GameObject lastActivateGameObject)
	{
		base.Activate ();

		if(lastActivateGameObject != null)
		{
			this.lastActivateGameObject = lastActivateGameObject;
			lastActivateGameObject.SetActive(false);
		}

		spinBtn.interactable = true;
		closeBtn.interactable = true;

		spinCanvas.alpha = 1f;
		effectImg.transform.localScale = Vector3.one;
	}
	
	public void Spin()
	{
		if(!spiningWheel.IsSpinning)
		{
			// Close stays locked until SpinComplete, so the window can't close before the reward
			// is credited.
			spinBtn.interactable = false;
			closeBtn.interactable = false;
			
			spiningWheel.Spin(SpinComplete);
			spinCanvas.DOFade(0, 0.4f);
			effectImg.transform.DOScale(3f, 0.4f);

            // The coin-bonus timer restarts on every spin, using the replenish time.
            BelviriaCoinBonusTimer.core.StartTimer(BelviriaGameData.COIN_BONUS_REPLENISH_TIME);
            
            coinButton.enabled = false;
            coinPlusButton.enabled = false;
			
			if(BelviriaServiceQuestsAndEvents.core != null)
			{
				BelviriaServiceQuestsAndEvents.core.IncrementEvent(HGC.EVENT_USE_LUCKY_SPINWHEEL);
			}
		}
	}
	
	private void SpinComplete(int reward)
	{
        coinButton.enabled = true;
        coinPlusButton.enabled = true;

		if(BelviriaDialogController.core != null)
		{
			// Rewards above 5 are coins, and 5 or below are hints: a reward of 50 gives 50 coins,
			// while 3 gives 3 hints. The save step below uses the same split.
			if(reward > 5)
			{
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Congratulation!\nYou got " + reward + " coins!", BelviriaDialogController.Submit.OK, CheckVideo);
			}
			else
			{
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Congratulation!\nYou got " + reward + " hints!", BelviriaDialogController.Submit.OK, CheckVideo);
			}
		}
		
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		
		// Without player data, nothing is credited or saved, but closing is still re-enabled
		// below.
		if(savePlayerData != null)
		{
			if(reward > 5)
			{
				savePlayerData.coins += reward;
			}
			else
			{
				savePlayerData.hints += reward;
			}

			savePlayerData.SavePlayerData();
			
			MainMenu.core.RefreshAllCoinInfo();

			if(BelviriaResource.instance != null)
			{
				BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
			}
		}

		closeBtn.interactable = true;

		BelviriaServiceAnalytics.core.Log("Spin_Reward_" + reward, "-");
	}

	private void CheckVideo()
	{
		// Runs when the reward notice is dismissed; it plays a "video" ad only if one is
		// available.
		if(BelviriaServiceVideoAds.core.IsVideoAvailable("video"))
		{
			BelviriaServiceVideoAds.core.PlayVideo(false, null, string.Empty);
		}
	}
	
	public void OnCloseBtnTriggered()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		Deactivate();
	}

	public override void Deactivate ()
	{
		base.Deactivate ();

		if(lastActivateGameObject != null)
		{
			lastActivateGameObject.SetActive(true);
		}

		lastActivateGameObject = null;
	}
}

/// <summary>
/// Pairs a daily reward type with its amount; it holds data only.
/// </summary>
public class DailyRewardData
{
	public BelviriaGameDailyRewards.RewardType rewardType;
	public int rewardValue;

	public DailyRewardData(BelviriaGameDailyRewards.RewardType rewardType, int rewardValue)
	{
		this.rewardType = rewardType;
		this.rewardValue = rewardValue;
	}
}

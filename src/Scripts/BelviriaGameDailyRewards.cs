/*
 * Runs a seven-day login reward dialog whose progress lives on the selected player's save data.
 * CheckDailyRewards decides, at most once per session flag, whether to open it. UpdateDisplay
 * advances the attendance counter when a new day or a whole-day span is found, then paints every
 * day slot. GetReward stores the tapped slot in selectedItem; coin rewards may open a confirm
 * dialog whose accepted video sets bonusMultiplier to 2 and calls back into ExecuteGetReward,
 * which grants, marks the claim, redraws and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Xml.Serialization;
using UnityEngine.Advertisements;

public class BelviriaGameDailyRewards : BelviriaCustomDialog
{
    /// <summary>
    /// rewardsItem and allRewardData are indexed 0 to MAX_DAYS-1, so both need at least seven
    /// entries.
    /// </summary>
    public const int MAX_DAYS = 7;

    public enum RewardType
    {
        Coins,
        Hints,
        Gacha,
        SpinWheel
    }

    public BelviriaDailyRewardsItem[] rewardsItem;

    public Sprite coinSprite;
    public Sprite hintSprite;

    public Sprite bgClaimedSprite;
    public Sprite bgEnabledSprite;
    public Sprite bgDisabledSprite;
    public Sprite textBoxNormalSprite;
    public Sprite textBoxHighlightSprite;

    public Text dayDetailedInfoText;

    public static BelviriaGameDailyRewards core;

    public Transform dailyRewardNotifTransform;

    /// <summary>
    /// Slot a pays out for day a+1, e.g. slot 5 is day 6 with 4000 coins; ExecuteGetReward only
    /// adds Coins and Hints, and UpdateDisplay only sets icons for those two types.
    /// </summary>
    public DailyRewardData[] allRewardData = new DailyRewardData[]
    {
        new DailyRewardData(RewardType.Coins, 500),
        new DailyRewardData(RewardType.Coins, 1000),
        new DailyRewardData(RewardType.Coins, 1500),
        new DailyRewardData(RewardType.Coins, 2000),
        new DailyRewardData(RewardType.Hints, 1),
        new DailyRewardData(RewardType.Coins, 4000),
        new DailyRewardData(RewardType.Hints, 2)
    };
    public BelviriaDoubleRewardNotif dailyRewardConfirmDialog;

    BelviriaDailyRewardsItem selectedItem;
    /// <summary>
    /// Reset to 1 in GetReward and after each grant, so only an accepted video doubles a payout.
    /// </summary>
    int bonusMultiplier = 1;

    void Awake()
    {
        // The static core points at the most recently awoken instance.
        core = this;
    }

    public void CheckDailyRewards()
    {
        // Once the session flag is set, later calls return without reopening the dialog or
        // refreshing the badge.
        if (BelviriaGameData.dailyRewardsHasBeenShowedUp)
        {
            return;
        }

        BelviriaGameData.dailyRewardsHasBeenShowedUp = true;

        BelviriaSavePlayer mainData = BelviriaUserData.GetSelectedPlayerData();

        // A first run initializes the rewards and always opens the dialog; otherwise it opens only
        // on a new day or while a reward is pending.
        if (!mainData.IsDailyRewardInitalize())
        {
            mainData.InitializeDailyRewards();
            Activate();
        }
        else
        {
            if (mainData.IsNewDayDetected || mainData.IsThereAnyUnclaimedRewards())
            {
                Activate();
            }
        }

        if (mainData.IsThereAnyUnclaimedRewards())
        {
            dailyRewardNotifTransform.gameObject.SetActive(true);
        }
        else
        {
            dailyRewardNotifTransform.gameObject.SetActive(false);
        }
    }

    [ContextMenu("Activate")]
    public override void Activate()
    {
        base.Activate();

        UpdateDisplay();

        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    private void UpdateDisplay()
    {
        BelviriaSavePlayer mainData = BelviriaUserData.GetSelectedPlayerData();

        // The counter advances unless day 7 is reached with a reward still unclaimed, which keeps
        // that reward claimable. At day 7 with everything claimed it wraps to 0, clears the claims
        // and becomes 1.
        if (mainData.IsNewDayDetected)
        {
            if (mainData.daysAttended != MAX_DAYS || mainData.IsThereAnyUnclaimedRewards() == false)
            {
                if (mainData.daysAttended == MAX_DAYS)
                {
                    mainData.daysAttended = 0;
                    mainData.ResetAllDailyRewards();
                }

                mainData.daysAttended++;

                mainData.ReInitializeDailyRewardDates();
                mainData.SavePlayerData();
            }
        }

        // A span of one or more whole days runs the same advance rule again, so one call can add a
        // day in each of the two checks.
        var span = mainData.GetNextRewardTimeSpan();

        if (span.Days >= 1)
        {
            if (mainData.daysAttended != MAX_DAYS || mainData.IsThereAnyUnclaimedRewards() == false)
            {
                if (mainData.daysAttended == MAX_DAYS)
                {
                    mainData.daysAttended = 0;
                    mainData.ResetAllDailyRewards();
                }

                mainData.daysAttended++;
                mainData.ReInitializeDailyRewardDates();
                mainData.SavePlayerData();
            }
        }

        dayDetailedInfoText.text = "Days Attended : " + mainData.daysAttended + " Day(s)";

        for (var a = 0; a < MAX_DAYS; a++)
        {
            var item = rewardsItem[a];

            item.indexInArray = a;
            item.dayInfo.text = "Day " + (a + 1);

            item.valueInfo.text = allRewardData[a].rewardValue.ToString();

            item.rewardType = allRewardData[a].rewardType;
            item.rewardValue = allRewardData[a].rewardValue;

            if (allRewardData[a].rewardType == RewardType.Coins)
            {
                item.icon.sprite = coinSprite;
            }
            else if (allRewardData[a].rewardType == RewardType.Hints)
            {
                item.icon.sprite = hintSprite;
            }

            item.icon.SetNativeSize();

            // The current day's slot shows claimed or claimable. The following slot is filled here
            // and enabled with a delay, and a++ skips it so the loop does not set it to Disabled.
            // For example, with daysAttended 3, slot 2 is current, slot 3 is delayed, and slot 4
            // onward are disabled.
            if (a == mainData.daysAttended - 1)
            {
                if (mainData.dailyRewardData[a].claimed)
                {
                    item.Obtained();
                }
                else
                {
                    item.Enabled();
                }

                int nextIndex = mainData.daysAttended;

                if (nextIndex == MAX_DAYS)
                {
                    nextIndex = 0;
                }

                // After day 7 the preview wraps to slot 0. It is skipped while a reward is
                // pending, because the cycle has not reset yet.
                if (!(nextIndex == 0 && mainData.IsThereAnyUnclaimedRewards()))
                {
                    item = rewardsItem[nextIndex];

                    item.indexInArray = nextIndex;
                    item.dayInfo.text = "Day " + (nextIndex + 1);

                    item.valueInfo.text = allRewardData[nextIndex].rewardValue.ToString();

                    item.rewardType = allRewardData[nextIndex].rewardType;
                    item.rewardValue = allRewardData[nextIndex].rewardValue;

                    if (allRewardData[nextIndex].rewardType == RewardType.Coins)
                    {
                        item.icon.sprite = coinSprite;
                    }
                    else if (allRewardData[nextIndex].rewardType == RewardType.Hints)
                    {
                        item.icon.sprite = hintSprite;
                    }

                    item.EnabledWithDelay();
                    a++;
                }
            }
            else if (a < mainData.daysAttended - 1)
            {
                if (mainData.dailyRewardData[a].claimed)
                {
                    item.Obtained();
                }
                else
                {
                    item.Enabled();
                }
            }
            else
            {
                item.Disabled();
            }
        }

        if (mainData.IsThereAnyUnclaimedRewards())
        {
            dailyRewardNotifTransform.gameObject.SetActive(true);
        }
        else
        {
            dailyRewardNotifTransform.gameObject.SetActive(false);
        }
    }

    public void GetReward(BelviriaDailyRewardsItem item)
    {
        BelviriaSavePlayer mainData = BelviriaUserData.GetSelectedPlayerData();

        if (mainData == null)
        {
            return;
        }

        bonusMultiplier = 1;
        selectedItem = item;

        bool showVideoAds = false;

        // Only coin rewards offer video doubling; every other type is granted directly.
        if (item.rewardType == RewardType.Coins)
        {
            showVideoAds = true;
        }

        // Without an available "rewardedVideo" placement, the coins are granted at base value.
        if (showVideoAds && BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo"))
        {
            if (BelviriaResource.instance != null)
            {
                BelviriaResource.instance.PlaySelectSFX();
            }

            dailyRewardConfirmDialog.Activate();
        }
        else
        {
            // ExecuteGetReward does not read its int argument; the signature matches the video
            // callback passed in DoubleRewardAccepted.
            ExecuteGetReward(0);
        }
    }

    public void DoubleRewardAccepted()
    {
        bonusMultiplier = 2;
        // After the video, ExecuteGetReward runs with multiplier 2, so day 4's 2000 coins become
        // 4000.
        BelviriaServiceVideoAds.core.PlayVideo(true, ExecuteGetReward, string.Empty);
    }

    public void ExecuteGetReward(int val)
    {
        // selectedItem must have been set by GetReward before this runs, including when it runs as
        // the video callback.
        int totalRewardValue = selectedItem.rewardValue * bonusMultiplier;

        BelviriaSavePlayer mainData = BelviriaUserData.GetSelectedPlayerData();

        if (selectedItem.rewardType == RewardType.Coins)
        {
            mainData.coins += totalRewardValue;
        }
        else if (selectedItem.rewardType == RewardType.Hints)
        {
            mainData.hints += totalRewardValue;
        }

        selectedItem.Obtained();

        // The claim is recorded by slot index before UpdateDisplay, so the redraw and the badge
        // already treat the slot as claimed.
        mainData.dailyRewardData[selectedItem.indexInArray].claimed = true;

        UpdateDisplay();

        mainData.SavePlayerData();

        BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, "", "Obtained " + totalRewardValue + " " + selectedItem.rewardType.ToString(), BelviriaDialogController.Submit.OK, null, null, "Ok", "Cancel");

        bonusMultiplier = 1;

        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
        }

        // Closing the confirm dialog also runs on the direct grant path, where it was never
        // opened.
        dailyRewardConfirmDialog.Deactivate();
    }

    public override void Deactivate()
    {
        base.Deactivate();

        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
}

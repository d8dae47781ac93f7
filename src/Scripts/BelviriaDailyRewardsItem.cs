/*
 * One day's cell in the daily rewards list, switched between four looks: claimed (Obtained),
 * claimable (Enabled), waiting with a countdown (EnabledWithDelay) and locked (Disabled). Each
 * state method sets the background and button sprites from BelviriaGameDailyRewards.core, the
 * button's enabled flag, the icon tint, the label and the lock and claimed markers. Because of
 * that, whichever state method ran last decides the whole look.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaDailyRewardsItem : MonoBehaviour {

	public Image bg;
	public Button claimBtn;
	public Text claimText;
	public Image icon;
	public Text dayInfo, valueInfo;
	public Image claimedIcon;
	public Transform lockTransform;

	public BelviriaGameDailyRewards.RewardType rewardType;
	public int rewardValue;
	public int indexInArray;

	public bool IsCompleted = false;

	public void SetData()
	{

	}

	public void Obtained()
	{
		bg.sprite = BelviriaGameDailyRewards.core.bgClaimedSprite;
		claimBtn.image.sprite = BelviriaGameDailyRewards.core.textBoxNormalSprite;

		claimedIcon.gameObject.SetActive (true);
		// Disabling the Button component stops clicks while its image stays visible.
		claimBtn.enabled = false;
		icon.color = Color.white;

		claimText.text = "Claimed";

		lockTransform.gameObject.SetActive (false);

		icon.SetNativeSize ();
	}

	public void Enabled()
	{
		bg.sprite = BelviriaGameDailyRewards.core.bgEnabledSprite;
		claimBtn.image.sprite = BelviriaGameDailyRewards.core.textBoxHighlightSprite;
		
		claimedIcon.gameObject.SetActive (false);
		claimBtn.enabled = true;
		
		icon.color = Color.white;
		
		claimText.text = "Claim";

		lockTransform.gameObject.SetActive (false);

		icon.SetNativeSize ();
	}

	public void EnabledWithDelay()
	{
		bg.sprite = BelviriaGameDailyRewards.core.bgDisabledSprite;
		claimBtn.image.sprite = BelviriaGameDailyRewards.core.textBoxNormalSprite;
		
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();

		claimedIcon.gameObject.SetActive (false);

		claimBtn.enabled = false;

		icon.color = Color.gray;
		
		// The remaining time is 86398 seconds minus the seconds of GetNextRewardTimeSpan. For
		// example, a span of 3600 s leaves 82798 s, shown as 22h:59m:58s.
		float delay = 86398 - (float)savePlayerData.GetNextRewardTimeSpan().TotalSeconds;

		// A span longer than 86398 s would give a negative delay, so the full 86398 s
		// (23h:59m:58s) is shown instead.
		if(delay < 0f)
		{
			delay = 86398;
		}
		
		int seconds = Mathf.FloorToInt (delay % 60);
		int minutes = Mathf.FloorToInt (delay / 60 % 60);
		// Delay never exceeds 86398 here, so the % 24 does not change the hour count.
		int hours = Mathf.FloorToInt (delay / 60 / 60 % 24);
		
		claimText.text  = NormalizeFormat(hours) + "h:" + NormalizeFormat(minutes) + "m:" + NormalizeFormat(seconds) + "s";
		
		lockTransform.gameObject.SetActive (false);

		icon.SetNativeSize ();
	}
	
	/// <summary>
	/// Pads values 0 to 9 with a leading zero: 5 becomes "05", while 12 stays "12".
	/// </summary>
	private string NormalizeFormat(int val)
	{
		string valueStr = val.ToString ();
		
		if(val < 10)
		{
			valueStr = "0" + valueStr;
		}
		
		return valueStr;
	}

	public void Disabled()
	{
		bg.sprite = BelviriaGameDailyRewards.core.bgDisabledSprite;
		claimBtn.image.sprite = BelviriaGameDailyRewards.core.textBoxNormalSprite;
		
		claimedIcon.gameObject.SetActive (false);
		claimBtn.enabled = false;
		
		icon.color = Color.gray;
		
		lockTransform.gameObject.SetActive (true);

		// Locked days show no text, only the lock marker.
		claimText.text  = string.Empty;

		icon.SetNativeSize ();
	}
}

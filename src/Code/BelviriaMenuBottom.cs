/*
 * Moves three bottom-bar buttons (option, watch ads, shop) between off-screen and on-screen
 * positions, and keeps the watch-ads button's interactivity in step with rewarded-video
 * availability. Awake registers the static core and places all three buttons off-screen. AnimateIn
 * activates the buttons and slides them up with 0.15 s staggered delays. AnimateOut slides them
 * down and deactivates each one when its tween completes. The three flags let callers move any
 * subset of the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaMenuBottom : MonoBehaviour {

    /// <summary>
    /// There is no duplicate check, so the last instance to run Awake becomes core.
    /// </summary>
    public static BelviriaMenuBottom core;
    public RectTransform optionTransform;
    public RectTransform shopTransform;
    public RectTransform watchAdsTransform;
    public Button watchAdsBtn;

	void Awake () {
        core = this;

        InitAnimation();
	}

    /// <summary>
    /// This sets positions directly without tweening; the Y values are the same ones AnimateOut
    /// tweens to.
    /// </summary>
    public void InitAnimation(bool animateOption = true, bool animateWatchAds = true, bool animateShop = true)
    {
        if (animateOption)
        {
            optionTransform.anchoredPosition = new Vector2(70,-65);
        }

        if (animateWatchAds)
        {
            watchAdsTransform.anchoredPosition = new Vector2(-16, -65);
        }

        if (animateShop)
        {
            shopTransform.anchoredPosition = new Vector2(-80, -70);
        }
    }

    public void AnimateIn(bool animateOption = true, bool animateWatchAds = true, bool animateShop = true)
    {
        if (animateOption)
        {
            optionTransform.gameObject.SetActive(true);
            // Killing an unfinished tween, such as an AnimateOut still running, stops its
            // OnComplete from later deactivating a button that has just been shown.
            if(optionTransform.IsTweening())
                optionTransform.DOKill();
            optionTransform.DOAnchorPosY(70, 0.3f);
        }

        if (animateWatchAds)
        {
            watchAdsTransform.gameObject.SetActive(true);
            if (watchAdsTransform.IsTweening())
                watchAdsTransform.DOKill();
            watchAdsTransform.DOAnchorPosY(65, 0.3f).SetDelay(0.15f);
        }

        if (animateShop)
        {
            shopTransform.gameObject.SetActive(true);
            if (shopTransform.IsTweening())
                shopTransform.DOKill();
            shopTransform.DOAnchorPosY(83, 0.3f).SetDelay(0.3f);
        }
    }

	public void AnimateOut(bool animateOption = true, bool animateWatchAds = true, bool animateShop = true)
	{
        if (animateOption)
        {
            optionTransform.DOAnchorPosY(-65, 0.3f).OnComplete(AnimateOptionComplete);
        }

        if (animateWatchAds)
        {
            watchAdsTransform.DOAnchorPosY(-65, 0.3f).OnComplete(AnimateWatchAdsComplete);
        }

        if (animateShop)
        {
            shopTransform.DOAnchorPosY(-70, 0.3f).OnComplete(AnimateShopComplete);
        }
	}

    void AnimateOptionComplete()
    {
        optionTransform.gameObject.SetActive(false);
    }

    void AnimateWatchAdsComplete()
    {
        watchAdsTransform.gameObject.SetActive(false);
    }

    void AnimateShopComplete()
    {
        shopTransform.gameObject.SetActive(false);
    }



    void FixedUpdate()
    {
        // With no ad service, the component disables itself and stops polling, so the button keeps
        // whatever interactable state it had.
        if (BelviriaServiceVideoAds.core == null)
        {
            this.enabled = false;
            return;
        }
        if (BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo"))
        {
            // The button is written only when availability changes, not on every fixed step.
            if (!watchAdsBtn.interactable)
            {
                watchAdsBtn.interactable = true;
            }
                
        }
        else
        {
            if (watchAdsBtn.interactable)
            {
                watchAdsBtn.interactable = false;
            }
                
        }
    }
}

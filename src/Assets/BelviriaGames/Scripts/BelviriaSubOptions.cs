/*
 * Drives a pop-out options menu. A root button moves a set of items between a shared hidden anchor
 * and per-item shown anchors, rotates an arrow and fades a backdrop. Raycast blocking turns on or
 * off when the arrow tween ends. The sound button flips a saved music flag and mutes or restores
 * the mixer. The exit button asks for confirmation through the dialog controller before quitting.
 * InitMenus should run first so the sound icon matches the saved flag.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using DG.Tweening;
public class BelviriaSubOptions : MonoBehaviour {
    public Vector2 hidePositions;
    public Vector2[] showPositions;
    public RectTransform[] allRectTransforms;

    public Image optionsOverlay;

    public RectTransform rootButton;
    public RectTransform arrow;

    /// <summary>
    /// Set while the arrow tween runs; ShowMenus ignores clicks until the arrow's completion
    /// callback clears it.
    /// </summary>
    public bool IsAnimating;

    public BelviriaButton soundButton;
    public Sprite soundONSprite;
    public Sprite soundOFFSprite;

    public Image bg;
    public float bgShowAlpha = 0.9f;
    public float bgHideAlpha;
    public CanvasGroup cg;

    public bool IsShowing;

    public AudioMixer audioMixer;

    public void InitMenus()
    {
        // A missing key counts as sound on; only the icon is set here, not the mixer volume.
        bool sound = true;
        if (BelviriaSavePref.HasKey("_MusicSetting"))
        {
            sound = BelviriaSavePref.LoadBool("_MusicSetting");
        }
        if (sound)
        {
            soundButton.coreBtn.image.sprite = soundONSprite;
        }
        else
        {
            soundButton.coreBtn.image.sprite = soundOFFSprite;
        }

        IsShowing = false;
    }

	public void ShowMenus () {
        if (IsAnimating)
            return;
        // A second click while shown closes the menu, so ShowMenus acts as the toggle.
        if (IsShowing)
        {
            HideMenus();
            return;
        }
        IsAnimating = true;
        IsShowing = true;
        if (DOTween.IsTweening(arrow))
        {
            DOTween.Kill(arrow);
        }
        arrow.DORotate(new Vector3(0f, 0f, 180f), 0.5f, RotateMode.FastBeyond360).OnComplete(MenuShowComplete);
        for (int i = 0, iMax = allRectTransforms.Length; i < iMax; i++)
        {
            if (DOTween.IsTweening(allRectTransforms[i]))
            {
                DOTween.Kill(allRectTransforms[i]);
            }
            // Items move out in order, each starting 0.1 s after the previous one: with three
            // items the delays are 0, 0.1 and 0.2 s. showPositions needs at least as many entries
            // as allRectTransforms.
            allRectTransforms[i].DOAnchorPos(showPositions[i], 0.3f).SetDelay(i * 0.1f).SetEase(Ease.OutBack);
        }
        if (DOTween.IsTweening(bg))
        {
            DOTween.Kill(bg);
        }
        bg.DOFade(bgShowAlpha, 0.5f);
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    public void HideMenus()
    {
        IsAnimating = true;
        IsShowing = false;

        if (DOTween.IsTweening(arrow))
        {
            DOTween.Kill(arrow);
        }
        arrow.DORotate(new Vector3(0f, 0f, 0f), 0.5f, RotateMode.FastBeyond360).OnComplete(MenuHideComplete);
        int iMax = allRectTransforms.Length;
        // Reverse order with delay (iMax-i-1)*0.1: for three items, index 2 leaves at 0 s and
        // index 0 at 0.2 s, so the last item shown goes first.
        for (int i = iMax - 1; i >=0; i--)
        {
            if (DOTween.IsTweening(allRectTransforms[i]))
            {
                DOTween.Kill(allRectTransforms[i]);
            }
            allRectTransforms[i].DOAnchorPos(hidePositions, 0.3f).SetDelay((iMax-i-1) * 0.1f).SetEase(Ease.InBack);
        }
        if (DOTween.IsTweening(bg))
        {
            DOTween.Kill(bg);
        }
        bg.DOFade(bgHideAlpha, 0.5f);
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    public void OnSoundTriggered()
    {
        bool sound = true;
        if (BelviriaSavePref.HasKey("_MusicSetting"))
        {
            sound = BelviriaSavePref.LoadBool("_MusicSetting");
        }
        if (sound)
        {
            soundButton.coreBtn.image.sprite = soundOFFSprite;
            // -80 dB effectively silences the mixer and 0 dB leaves it unattenuated; "Volume" must
            // be an exposed mixer parameter.
            audioMixer.SetFloat("Volume", -80f);
            BelviriaSavePref.Save("_MusicSetting", false, 0);
        }
        else
        {
            soundButton.coreBtn.image.sprite = soundONSprite;
            audioMixer.SetFloat("Volume", 0f);
            BelviriaSavePref.Save("_MusicSetting", true, 0);
        }
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    public void OnExitTriggered()
    {
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
        // ExitComplete runs only on OK; Cancel has no callback.
        BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, "Exit Confirmation", "Are you sure want to exit?", BelviriaDialogController.Submit.OK_Cancel, ExitComplete, null, "Ok", "Cancel");
    }

    private void ExitComplete()
    {
        Application.Quit();
    }

	private void MenuShowComplete () {
        IsAnimating = false;
        cg.blocksRaycasts = true;
    }
    private void MenuHideComplete()
    {
        IsAnimating = false;
        cg.blocksRaycasts = false;
    }
}

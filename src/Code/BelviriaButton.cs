/*
 * Wraps a Unity UI Button with gray-out and restore tinting, one replaceable click action, and
 * three state images of which each state method shows one. Awake records the button image's
 * starting tint so that SetEnabled can restore it after SetDisabled has grayed it. Hide and Show
 * pair deactivation with disabling and activation with enabling. Clicks reach the stored action
 * only after SetCallback has hooked OnClick to the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BelviriaButton : BelviriaMonoBehaviour {
	
	public int index = -1;
	public GameObject activeImage;
	public GameObject highlightedImage;
	public GameObject pressedImage;
	public Text text;
    public Button coreBtn;
    protected System.Action callback;
	protected bool IsDisabled;
    public Color32 originalColor = Color.white;
    public Color32 grayColor = new Color32(150,150,150,255);
	
	#region METHODS

    private void Awake()
    {
        if (coreBtn != null && coreBtn.image != null)
        {
            // The tint is captured once; if coreBtn or its image is unassigned, originalColor
            // keeps its field default of white.
            originalColor = coreBtn.image.color;
        }
    }

    public void Hide()
    {
        SetDisabled();
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        SetEnabled();
    }

    public void SetText(string text)
    {
        this.text.text = text;
    }

    public void SetDisabled()
    {
        if (coreBtn != null)
        {
            if( coreBtn.image != null)
                coreBtn.image.color = grayColor;
            // text has no null check, so any button with coreBtn assigned also needs text
            // assigned.
            text.color = grayColor;
            coreBtn.interactable = false;
        }
        // The flag is set even when coreBtn is null and nothing visible changes.
        IsDisabled = true;
    }

    public void SetEnabled()
    {
        if (coreBtn != null)
        {
            if (coreBtn.image != null)
                coreBtn.image.color = originalColor;
            text.color = originalColor;
            coreBtn.interactable = true;
        }
        IsDisabled = false;
    }

    public void SetCallback(System.Action callback)
    {
        this.callback = callback;
        if (coreBtn != null)
        {
            // This clears every listener, including ones set in the inspector, so repeated calls
            // still leave a single listener that forwards to OnClick.
            coreBtn.onClick.RemoveAllListeners();
            coreBtn.onClick.AddListener(() => { OnClick(); });
        }
    }
		
	public virtual void OnClick()
	{
        if (callback != null) callback();
	}
		
	/// <summary>
	/// Selected, UnSelected and Pressed each turn on one of the three images and turn off the other
	/// two, skipping any image that is unassigned.
	/// </summary>
	public virtual void Selected()
	{
		if(activeImage) activeImage.SetActive(false);
		if(highlightedImage) highlightedImage.SetActive(true);
		if(pressedImage) pressedImage.SetActive(false);
	}
	
	public virtual void UnSelected()
	{
		if(activeImage) activeImage.SetActive(true);
		if(highlightedImage) highlightedImage.SetActive(false);
		if(pressedImage) pressedImage.SetActive(false);
	}
	
	public void Pressed()
	{
		if(activeImage) activeImage.SetActive(false);
		if(highlightedImage) highlightedImage.SetActive(false);
		if(pressedImage) pressedImage.SetActive(true);
	}
		
	#endregion
}

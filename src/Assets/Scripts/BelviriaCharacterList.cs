/*
 * Shows one selectable character in a horizontally snapping list. SetLocked toggles the lock icon,
 * dims or restores the background and passes the same state to the character preview. SetPrice
 * stores a price, and Clicked asks the scroll rect to scroll to this entry's RectTransform.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;

public class BelviriaCharacterList : BelviriaMenuList {

    public Image                lockIcon;
    public BelviriaUnitRendererUI   unitRenderer;
    public Image                bgImage;

    public int                  price;

    public BelviriaScrollRectHorizontalSnap scrollRect;

    void Awake()
    {
    }

    public void SetLocked(bool cond)
    {
        if (cond)
        {
            lockIcon.gameObject.SetActive(true);
            unitRenderer.SetLocked(true);
            float darkness = 0.2f;
            float transparency = 0.7f;
            bgImage.color = new Color(darkness, darkness, darkness, transparency);
        }
        else
        {
            lockIcon.gameObject.SetActive(false);
            unitRenderer.SetLocked(false);
            bgImage.color = Color.white;
        }
    }

    public void SetPrice(int price)
    {
        this.price = price;
    }

    public void Clicked()
    {
        scrollRect.ScrollContent(this.GetComponent<RectTransform>());
    }
}

/*
 * A horizontal carousel that scales items by their distance from a center marker, snaps to the
 * nearest item, and can wrap items for endless scrolling. Each Update measures every item's
 * world-space offset from center, wraps items that pass the bounds, scales or hides each by
 * distance, finds the nearest index, and eases the panel toward it unless a drag or auto-scroll
 * runs. The arrow methods and ScrollContent tween items or the panel, using dragging and
 * autoScrollToTarget as locks that suspend the easing. StartDrag and EndDrag must be called from
 * the drag events.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaScrollRectHorizontalSnap : MonoBehaviour
{
    public RectTransform panel;
    public RectTransform[] contents;
    public RectTransform center;
    /// <summary>
    /// Start reallocates this array, discarding inspector values; each entry holds the absolute
    /// offset of one item from center and is rewritten every frame.
    /// </summary>
    public float[] distance;
    /// <summary>
    /// This is the signed offset, center minus item, so it is positive when the item is left of
    /// center.
    /// </summary>
    public float[] distReposition;

    protected bool dragging = false;
    protected bool autoScrollToTarget = false;

    /// <summary>
    /// This is the anchored-space gap between the first two items, used as the step for every item;
    /// Start reads contents[1], so at least two items are required.
    /// </summary>
    protected float contentDistance;
    /// <summary>
    /// The same gap in world units serves as the reference distance for scaling.
    /// </summary>
    protected float contentTransformDistance;
    protected int minButtonNum;

    protected int contentLength;

    /// <summary>
    /// These are world-space offsets past which, in unlimited mode, an item jumps to the other end
    /// of the strip.
    /// </summary>
    public float leftBoundToSnap = -1200;
    public float rightBoundToSnap = 1200;

    public float lerpingSpeed = 5;


    public bool unlimitedScroll = false;
    public Button rightArrow;
    public Button leftArrow;

    protected virtual void Start()
    {
        contentLength = contents.Length;
        distance = new float[contentLength];
        distReposition = new float[contentLength];

        contentDistance = Mathf.Abs(contents[1].anchoredPosition.x - contents[0].anchoredPosition.x);
        contentTransformDistance = Mathf.Abs(contents[1].transform.position.x - contents[0].transform.position.x);
    }

    protected virtual void Update()
    {
        for (int i = 0; i < contentLength; i++)
        {
            distReposition[i] = center.transform.position.x - contents[i].transform.position.x;
            distance[i] = distReposition[i] > 0 ? distReposition[i] : -distReposition[i];

            if (unlimitedScroll)
            {
                if (distReposition[i] > rightBoundToSnap)
                {
                    float curX = contents[i].anchoredPosition.x;
                    float curY = contents[i].anchoredPosition.y;

                    // Example: with 5 items 300 apart, an item more than 1200 left of center moves
                    // 1500 to the right and reappears after the last item.
                    Vector2 newAnchoredPos = new Vector2(curX + contentLength * contentDistance, curY);
                    contents[i].anchoredPosition = newAnchoredPos;
                }

                if (distReposition[i] < leftBoundToSnap)
                {
                    float curX = contents[i].anchoredPosition.x;
                    float curY = contents[i].anchoredPosition.y;

                    Vector2 newAnchoredPos = new Vector2(curX - contentLength * contentDistance, curY);
                    contents[i].anchoredPosition = newAnchoredPos;
                }
            }

            float scaleMultiple = 0.35f;
            // Example: with a 300 gap, an item 300 away scales to (300 - 105) / 300 = 0.65, an
            // item at center scales to 1, and the scale reaches 0 at about 857.
            float scaleTo = (contentTransformDistance - (distance[i] * scaleMultiple)) / contentTransformDistance;

            if(scaleTo < 0)
            {
                scaleTo = 0;
            }

            // Items that reach zero scale are deactivated rather than left at zero scale, and they
            // are reactivated once they come back into range.
            if(scaleTo <= 0)
            {
                if (contents[i].gameObject.activeSelf)
                {
                    contents[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (!contents[i].gameObject.activeSelf)
                {
                    contents[i].gameObject.SetActive(true);
                }

                contents[i].transform.localScale = new Vector3(scaleTo, scaleTo, 1);
            }
        }

        float minDistance = Mathf.Min(distance);

        // On an exact tie the highest tied index wins, and UpdateHighlightedData can fire once for
        // each tied index in the same frame.
        for (int a = 0, loopLength = contents.Length; a < loopLength; a++)
        {
            if (minDistance == distance[a])
            {
                if (minButtonNum != a)
                {
                    minButtonNum = a;
                    UpdateHighlightedData();
                }
            }
        }

        if (!dragging && !autoScrollToTarget)
        {
            // The target is the negated anchored x of the item, so that the item ends at the
            // panel's origin.
            LerpToBttn(-contents[minButtonNum].anchoredPosition.x);
        }
    }

    /// <summary>
    /// This virtual hook runs when the nearest index changes; an override that skips base leaves
    /// the arrows unrefreshed.
    /// </summary>
    protected virtual void UpdateHighlightedData()
    {
       UpdateArrowVisibility();
    }

    void LerpToBttn(float position)
    {
        // Each frame covers a fraction of the remaining gap; at speed 5 and 60 fps that fraction
        // is about 8%.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * lerpingSpeed);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);

        panel.anchoredPosition = newPosition;
    }

    public void StartDrag()
    {
        dragging = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }

    void KillAllAnimation()
    {
        for(int i = 0; i < contentLength; i++)
        {
            contents[i].DOKill();
        }
    }

    public void ScrollContent(RectTransform target)
    {
        // The call is ignored during other movement or when the panel already sits exactly at the
        // target, which is an exact float comparison.
        if (dragging || autoScrollToTarget || panel.anchoredPosition.x == -target.anchoredPosition.x)
            return;
        
        autoScrollToTarget = true;
        // Setting dragging as well keeps the arrow methods and the per-frame easing out until the
        // tween completes.
        dragging = true;
        panel.DOAnchorPosX(-target.anchoredPosition.x, 0.2f).OnComplete(AutoScrollComplete);
    }

    void AutoScrollComplete()
    {
        autoScrollToTarget = false;
        dragging = false;
    }

    public void NextContent()
    {
        if (dragging)
            return;

        if (!unlimitedScroll && minButtonNum == contentLength - 1)
            return;

        KillAllAnimation();
        dragging = true;
        for (int i = 0; i < contentLength; i++)
        {
            // The items move rather than the panel, so the wrapping in Update still applies; all
            // tweens share one duration, so the last item's completion releases the lock.
            float anchoredPosX = contents[i].anchoredPosition.x - contentDistance;
            if (i != contentLength - 1)
                contents[i].DOAnchorPosX(anchoredPosX, 0.2f);
            else
                contents[i].DOAnchorPosX(anchoredPosX, 0.2f).OnComplete(EndDrag);
        }
    }

    public void PrevContent()
    {
        if (dragging)
            return;
        if (!unlimitedScroll && minButtonNum == 0)
            return;

        KillAllAnimation();
        dragging = true;
        for (int i = 0; i < contentLength; i++)
        {
            float anchoredPosX = contents[i].anchoredPosition.x + contentDistance;
            if (i != contentLength - 1)
                contents[i].DOAnchorPosX(anchoredPosX, 0.2f);
            else
                contents[i].DOAnchorPosX(anchoredPosX, 0.2f).OnComplete(EndDrag);
        }
    }

    /// <summary>
    /// Arrows are refreshed only when the nearest index changes and are left untouched in unlimited
    /// mode, so their starting state comes from the inspector.
    /// </summary>
    void UpdateArrowVisibility()
    {
        if (!unlimitedScroll)
        {
            if (minButtonNum == contentLength - 1)
            {
                rightArrow.interactable = false;
            }
            else
            {
                rightArrow.interactable = true;
            }

            if (minButtonNum == 0)
            {
                leftArrow.interactable = false;
            }
            else
            {
                leftArrow.interactable = true;
            }
        }

        
        
    }
}

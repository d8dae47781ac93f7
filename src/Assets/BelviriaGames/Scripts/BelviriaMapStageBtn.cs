/*
 * Stage button on a map that records its root's anchored position at Start so Deselected can snap
 * it back there at unit scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaMapStageBtn : MonoBehaviour {
    public RectTransform root;
    public string stageID;
    private Vector2 originalAnchor;
    public Text levelText;
    public Image[] stars;

    private void Start()
    {
        // Captured once, at Start; calling Deselected before Start would put the button at a zero
        // anchor.
        originalAnchor = root.anchoredPosition;    
    }

    public void Selected()
    {
    }

    private void BackToGround()
    {
        root.DOAnchorPosY(originalAnchor.y, 0.5f).SetEase(Ease.OutElastic);
        root.DOScale(1f, 0.5f).SetEase(Ease.OutElastic);
    }

    public void Deselected()
    {
        root.anchoredPosition = originalAnchor;
        root.transform.localScale = Vector3.one;
    }

}

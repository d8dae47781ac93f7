/*
 * UI Image version of the character preview. It blinks its eyes while enabled, and SetLocked tints
 * body, eyes and mouth dark grey at 0.7 alpha or back to white.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

using UnityEngine.UI;

public class BelviriaUnitRendererUI : MonoBehaviour {

    public Image                bodyRenderer;
    public Image                eyesRenderer;
    public Image                mouthRenderer;
    public Sprite               openEyesSprite;
    public Sprite               closedEyesSprite;
    public Sprite               normalMouthSprite;
    public Sprite               frownMouthSprite;

    private Coroutine           eyesRoutine;

    void Awake()
    {
    }

    void OnEnable()
    {
        eyesRenderer.sprite = openEyesSprite;
        eyesRoutine = StartCoroutine(AnimateEyes());
    }

    IEnumerator AnimateEyes()
    {
        while (true)
        {
            // The eyes stay open for a random 0.15 to 2 seconds, then close for 0.15 seconds.
            // OnDisable stops the routine, and OnEnable restarts it with open eyes.
            yield return new WaitForSeconds(Random.Range(0.15f, 2f));

            eyesRenderer.sprite = closedEyesSprite;

            yield return new WaitForSeconds(0.15f);

            eyesRenderer.sprite = openEyesSprite;
        }
    }

    void OnDisable()
    {
        if (eyesRoutine != null)
        {
            StopCoroutine(eyesRoutine);
            eyesRoutine = null;
        }
    }

    public void SetLocked(bool cond)
    {
        if (cond)
        {
            float darkness = 0.2f;
            float transparency = 0.7f;

            // This is the same tint BelviriaCharacterList applies to its background, so a locked
            // entry and its character dim together.
            bodyRenderer.color = new Color(darkness, darkness, darkness, transparency);
            eyesRenderer.color = new Color(darkness, darkness, darkness, transparency);
            mouthRenderer.color = new Color(darkness, darkness, darkness, transparency);
        }
        else
        {
            bodyRenderer.color = Color.white;
            eyesRenderer.color = Color.white;
            mouthRenderer.color = Color.white;
        }
    }

}

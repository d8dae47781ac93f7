/*
 * Draws a sprite character from body, eyes and mouth renderers, blinking its eyes while enabled.
 * Start records the body's local position and scale so ResetTweening can put the body back after
 * tweens move it. Reset also clears colour tweens and restores the neutral look, and FadeOut stops
 * blinking and fades all three parts.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

using System.Collections.Generic;

public class BelviriaUnitRenderer : MonoBehaviour {

    public SpriteRenderer   bodyRenderer;
    public SpriteRenderer   eyesRenderer;
    public SpriteRenderer   mouthRenderer;
    public Sprite           openEyesSprite;
    public Sprite           closedEyesSprite;
    public Sprite           normalMouthSprite;
    public Sprite           frownMouthSprite;

    public Vector3          lastLocalPos = Vector3.zero;
    public Vector3          lastLocalScale = Vector3.zero;

    private Coroutine       eyesRoutine;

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
            yield return new WaitForSeconds(Random.Range(0.15f, 2f));

            eyesRenderer.sprite = closedEyesSprite;
            
            yield return new WaitForSeconds(0.15f);

            eyesRenderer.sprite = openEyesSprite;
        }
    }

    void StopEyes()
    {
        if (eyesRoutine != null)
        {
            StopCoroutine(eyesRoutine);
            eyesRoutine = null;
        }
    }

    void Start()
    {
        lastLocalPos = bodyRenderer.transform.localPosition;
        lastLocalScale = bodyRenderer.transform.localScale;
    }

    void OnDisable()
    {
        StopEyes();
    }



    public void Reset()
    {
        // Killing the renderer tweens first stops a running fade from overwriting the white
        // colours set next.
        bodyRenderer.DOKill();
        eyesRenderer.DOKill();
        mouthRenderer.DOKill();
        bodyRenderer.color = Color.white;
        eyesRenderer.color = Color.white;
        mouthRenderer.color = Color.white;
        mouthRenderer.sprite = normalMouthSprite;

        // Neither Reset nor ResetTweening restarts blinking stopped by FadeOut; blinking starts
        // again only when the object is re-enabled.
        ResetTweening();
    }

    public void ResetTweening()
    {
        if (DOTween.IsTweening(bodyRenderer.transform))
        {
            DOTween.Kill(bodyRenderer.transform);
        }

        // Start captures the position with the scale, which is never zero
        if (lastLocalScale != Vector3.zero)
        {
            bodyRenderer.transform.localPosition = lastLocalPos;
        }
        if (lastLocalScale != Vector3.zero)
        {
            bodyRenderer.transform.localScale = lastLocalScale;
        }
    }

    public void FadeOut(float duration)
    {
        StopEyes();
        // Fades only alpha, so Reset's white colours bring the parts back to full opacity.
        bodyRenderer.DOFade(0, duration);
        eyesRenderer.DOFade(0, duration);
        mouthRenderer.DOFade(0, duration);
    }
   
}

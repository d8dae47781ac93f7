/*
 * Shows each brand sprite in turn with a fade in, a hold and a fade out, then loads NextScene.
 * With useVideo it plays the object's AudioSource instead and finishes after videoDelay, and
 * SkipBranding goes straight to BrandFinish. StartSequence instantiates the current sprite and
 * runs the BrandSequence coroutine, which waits through the delay fields and then calls
 * NextSequece or BrandFinish. Fades go through the shared scene cover when UseSceneCover supplies
 * one. Otherwise BrandSequence sets the fade flags and fadeDelay, and Update uses them to change
 * the sprite's alpha.
 */
using UnityEngine;
using System.Collections;

public class BelviriaBranding : BelviriaMonoBehaviour
{
	public string NextScene;
	public SpriteRenderer[] brandTextures;
	
	[Range(0.1f, 5)]
	public float preBrandDelay = 0.1f;
	[Range(0.1f, 5)]
	public float fadeInDelay = 0.2f;
	[Range(0.1f, 5)]
	public float showDelay = 0.5f;
	[Range(0.1f, 5)]
	public float fadeOutDelay = 0.2f;
	[Range(0.1f, 5)]
	public float postBrandDelay = 0.2f;
	// use scene cover?
	public bool UseSceneCover;
	// skip beginning of branding
	public bool SkipBranding;
	
	protected float stateElapsed;
		
	protected int curBrandIndex;
	protected int totalBrandTexture;
	
	protected SpriteRenderer curBrandTexture;
	protected BelviriaSceneCover sceneCover;
	
	public bool IsFading;
	public bool IsFadeIn;
	public bool IsFadeOut;
	protected float fadeDelay;
	
	public bool useVideo;
	public float videoDelay = 6;
	public UnityEngine.UI.RawImage videoImage;
	
	// Use this for initialization
	void Start ()
	{
		curBrandIndex = 0;
		totalBrandTexture = brandTextures.Length;
		
		if(!SkipBranding)
		{
			if(!useVideo)
			{
				StartSequence();
			}
			else
			{
				StartVideo();
			}
		}
		else
		{
			BrandFinish();
		}
	}
	
	private void StartVideo()
	{
		GetComponent<AudioSource>().Play();
		// BrandFinish runs after videoDelay seconds whether or not the clip has ended.
		Invoke("BrandFinish", videoDelay);
	}
	
	protected virtual void Update()
	{
		// Runs only while a fade is active, and stateElapsed must be reset to 0 before each fade
		// or this guard stops it. Example: with fadeDelay 0.2 and stateElapsed 0.1 the alpha is
		// 0.5 in either direction; at or past 0.2 the ratio is clamped to 1 and IsFading clears.
		if(IsFading && stateElapsed < fadeDelay)
		{
			stateElapsed += Time.deltaTime;
			
			float divide = stateElapsed / fadeDelay;
			float value = 0;
			
			if(stateElapsed >= fadeDelay)
			{
				divide = 1;
				IsFading = false;
			}
			
			if(IsFadeIn)
			{
				value = divide;
			}
			else if(IsFadeOut)
			{
				value = 1 - divide;
			}
			
			if(curBrandTexture != null)
			{
				curBrandTexture.color = new Color(1, 1, 1, value);
			}
		}
	}
	
	public virtual void StartSequence()
	{
		// reset elapsed
		stateElapsed = 0;
		
		// set texture
		curBrandTexture = Instantiate( brandTextures[curBrandIndex] );
		if(curBrandTexture != null)
		{
			curBrandTexture.gameObject.transform.parent = this.gameObject.transform;
			curBrandTexture.gameObject.layer = this.gameObject.layer;
		}
		
		// setup cover if using one
		if(UseSceneCover && sceneCover == null)
		{
			// The cover is taken and shown only for the first brand; later brands keep the stored
			// cover.
			sceneCover = BelviriaSceneCover.core;
			sceneCover.Show();
		}
		
		// set to alpha if does not use scene cover
		if(sceneCover == null)
		{
			// Reached only without a cover, so the brand starts invisible and Update fades it in;
			// with a cover the sprite keeps its alpha and the cover hides it.
			curBrandTexture.color = new Color(1, 1, 1, 0.0f);
		}
			
		StartCoroutine( BrandSequence() );
	}
	
	protected void NextSequece()
	{
		curBrandIndex++;
		
		if(curBrandTexture != null)
		{
			Destroy(curBrandTexture.gameObject);
		}
		
		StartSequence();
	}
	
	protected IEnumerator BrandSequence()
	{
		if(stateElapsed != 0f)
		{
			stateElapsed = 0f;
		}
		
		yield return new WaitForSeconds(preBrandDelay);
		
		if(sceneCover == null)
		{
			IsFading = true;
			IsFadeIn = true;
			IsFadeOut = false;
			fadeDelay = fadeInDelay;
		}
		else
		{
			sceneCover.FadeOut(fadeInDelay, null);
		}
		
		yield return new WaitForSeconds(fadeInDelay);
		
		if(stateElapsed != 0f)
		{
			stateElapsed = 0f;
		}
		
		yield return new WaitForSeconds(showDelay);
		
		if(sceneCover == null)
		{
			IsFading = true;
			IsFadeIn = false;
			IsFadeOut = true;
			fadeDelay = fadeOutDelay;
		}
		else
		{
			sceneCover.FadeIn(fadeOutDelay, null);
		}
		
		yield return new WaitForSeconds(fadeOutDelay);
		
		// preBrandDelay is waited again here, so with the default values each brand takes 0.1 +
		// 0.2 + 0.5 + 0.2 + 0.1 = 1.1 seconds.
		yield return new WaitForSeconds(preBrandDelay);
		
		// With three textures, indices 0 and 1 move on to the next brand and index 2 finishes.
		if(curBrandIndex < totalBrandTexture - 1)
		{
			NextSequece();
		}
		else
		{
			// branding sequence finish here
			BrandFinish();
		}
	}
	
	protected virtual void BrandFinish()
	{
		// Does nothing when NextScene is empty; otherwise it removes the brand and the cover, then
		// loads with fadeOutFirst set to true.
		if(NextScene != string.Empty)
		{
			if(curBrandTexture != null)
			{
				Destroy(curBrandTexture.gameObject);
			}
			
			if(sceneCover != null)
			{
				sceneCover.Hide();
			}
			
			sceneCover = null;
			curBrandTexture = null;
			
			BelviriaRootController.instance.LoadScene(NextScene, 0, false, true);
		}
	}
}

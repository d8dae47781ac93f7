/*
 * Scene-wide singleton that holds tile, tile object, sprite and audio references and plays music
 * and sound effects for other classes through instance. Two music sources, bgmSource and
 * gameBgmSource, are switched and faded with DOTween, while one-shot effects go to sfxSource or
 * voiceFxSource. PlaySE(AudioClip) shares a short throttle with Update, which counts sfxElapsed
 * down. Lookups return tiles by index, sprites and chat clips by asset name, and tile packs from
 * Resources.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using PathologicalGames;
using DG.Tweening;

public class BelviriaResource : BelviriaMonoBehaviour
{	
  #region 1.0 Initial Data ----------------------------------------------------
  public static BelviriaResource instance;
  
	[Header("Tiles")]
	public BelviriaPlatformTile[] platformTiles;
	
	[Header("Tile Object")]
	public BelviriaTileObject[] platformTileObjects;
	
	[Header("Sprites")]
	public Sprite[] gameItemSprites;
  
  [Header("BGM and Audios")]
  [Header("Attributes")]
  public AudioClip mainMenuBGM;
  public AudioClip gameBGM01;
  
  public AudioClip selectSfx;
  public AudioClip hoverSfx;
  public AudioClip rouletteItemSfx;
  public AudioClip getItemSFX;
  public AudioClip tileBreakSFX;
  public AudioClip fanfareSFX;
  public AudioClip fanfareSFX2;
  public AudioClip fallSfx;
  public AudioClip bounceSfx;
  public AudioClip getCoinSfx;
  public AudioClip teleportSfx;
  public AudioClip getSingleCoinSfx;
  
  [Header("Basic Visual Effects")]
  #endregion
  
	[Header("Basic Weapon Sound Effects")]
	public Transform confettiEffect;
	
	public Transform pickupEffect;
	
	public Transform confusedEffect;
	
  #region 2.0 Audio Controllers -----------------------------------------------
  [Header("Audio Sources")]
  public AudioSource bgmSource;
  public AudioSource gameBgmSource;
  public AudioSource sfxSource;
  public AudioSource voiceFxSource;
  public AudioSource ambienceSource;
  #endregion
  
  // Public Audio Methods ---------------------
  public void PlayBGM(AudioClip clip)
  {
    // ignore if this bgm is already playing
    if(bgmSource.clip != clip)
    {
      // kill any current running fading
      if(DOTween.IsTweening(bgmSource))
      {
        DOTween.Kill(bgmSource);
      }
      
      bgmSource.Stop();
      bgmSource.clip = clip;
    }
    else
    {
      return;
    }
  
    // Reached only for a new clip, because a repeated clip returns early and the track keeps
    // playing. The new clip starts silent and fades to full volume over one second.
    bgmSource.Play();
    bgmSource.volume = 0;
    bgmSource.DOFade(1, 1);
  }
  
  /// <summary>
  /// Same switch-and-fade as PlayBGM, but on gameBgmSource with a 1.5 second fade.
  /// </summary>
  public void PlayGameBGM(AudioClip clip)
  {
    // ignore if this bgm is already playing
    if(gameBgmSource.clip != clip)
    {
      // kill any current running fading
      if(DOTween.IsTweening(gameBgmSource))
      {
        DOTween.Kill(gameBgmSource);
      }
      
      gameBgmSource.Stop();
      gameBgmSource.clip = clip;
    }
    else
    {
      return;
    }
  
    gameBgmSource.Play();
    gameBgmSource.volume = 0;
    gameBgmSource.DOFade(1, 1.5f);
  }
  
  /// <summary>
  /// Whatever targetVolume is, the completion callback stops the source and clears its clip. That
  /// also lets a later PlayBGM with the same clip start again instead of returning early.
  /// </summary>
  public void FadeOutBGM(float targetVolume = 0, float duration = 0.5f)
  {
    bgmSource.DOFade(targetVolume, duration).OnComplete(FadeOutBGMComplete);
  }
  
  public void FadeOutGameBGM(float targetVolume = 0, float duration = 0.5f)
  {
    gameBgmSource.DOFade(targetVolume, duration).OnComplete(FadeOutGameBGMComplete);
  }
  
  void FadeOutBGMComplete()
  {
    bgmSource.Stop();
    bgmSource.clip = null;
  }
  
  void FadeOutGameBGMComplete()
  {
    gameBgmSource.Stop();
    gameBgmSource.clip = null;
  }
  
  public void SetBGMVolume(float volume, bool fading = false)
  {
    if(!fading)
    {
      bgmSource.volume = volume;
    }
    else
    {
      bgmSource.DOFade(volume, 0.3f);
    }
  }

  float sfxDelay = 0.002f;
  float sfxElapsed = 0.0f;
  AudioClip lastSEClip;
  public void PlaySE(AudioClip clip)
  {
    // A clip equal to the last one is dropped while sfxElapsed is nonzero, and Update counts that
    // 0.002 second window down to 0. Any other clip plays at once and restarts the window.
    if(sfxElapsed != 0)
    {
      if(clip == lastSEClip)
      {
        return;
      }
    }
    
    sfxElapsed = sfxDelay;
    
    lastSEClip = clip;
  
    sfxSource.PlayOneShot(clip);
  }
  
  public void PlayVoice(AudioClip clip)
  {
    voiceFxSource.PlayOneShot(clip);
  }
  
  public List<AudioClip> allChatAudio;
    
  public void PlayChatSE(string id)
  {
    int count = allChatAudio.Count;
    for(int i = 0; i < count; i++)
    {
      AudioClip clip = allChatAudio[i];
      if(id == clip.name)
      {
        voiceFxSource.PlayOneShot(clip);
        return;
      }
    }
  }
  
  /// <summary>
  /// Looks up allChatAudio the same way as PlayChatSE but plays on sfxSource and skips the
  /// throttle; an unknown id plays nothing.
  /// </summary>
  public void PlaySE(string id)
  {
    int count = allChatAudio.Count;
    for(int i = 0; i < count; i++)
    {
      AudioClip clip = allChatAudio[i];
      if(id == clip.name)
      {
        sfxSource.PlayOneShot(clip);
        return;
      }
    }
  }
  
  /// <summary>
  /// Returns the first sprite whose name equals id, skipping null slots, or null when none matches.
  /// </summary>
  public Sprite GetItemSprite(string id)
  {
		int count = gameItemSprites.Length;
		for(int i = 0; i < count; i++)
		{
			Sprite sp = gameItemSprites[i];
			if(sp != null)
			{
				if(sp.name == id)
				{
					return sp;
				}
      }
		}
		
    return null;
  }
  
	public AudioMixer masterMixer;
	#region 3.0 Utility ---------------------------------------------------------
	
	// utility function to control sfx from other class
  public void PlaySelectSFX()
  {
    PlaySE(selectSfx);
  }
  
  public void PlayHoverSFX()
  {
    PlaySE(hoverSfx);
  }
  
  // get tile by given id
  public BelviriaPlatformTile GetPlatformTile(int tileID)
  {
    // Indexes directly, so tileID must lie within platformTiles.
    return platformTiles[tileID];
  }
  
  // get tile by given id
  public BelviriaTileObject GetPlatformTileObject(int tileID)
  {
    // Object ids are one-based, so id 1 maps to element 0; OBJECT_EMPTY returns null before any
    // indexing.
    if(tileID == BelviriaPlatformMgr.OBJECT_EMPTY) return null;
    return platformTileObjects[tileID - 1];
  }
  
  // get tile pack by id
  public SOTilePack GetTilePack(string id)
  {
    // The as cast yields null when no SOTilePack exists at that path.
    return Resources.Load("ScriptableObjects/TilePack/" + id, typeof(SOTilePack)) as SOTilePack;
  }
  
  #endregion
  
  SpawnPool uiPool;
  
  void Awake()
  {
    // singletone, destroy this if found duplicate
    if(instance != null && instance != this)
    {
      // Destroy(this) removes only this component and leaves its GameObject in place.
      Destroy(this);
      return;
    }
    
    instance = this;
    
    uiPool = PoolManager.Pools["UI"];
  }
  
  void Update()
  {
    // update sfx elapsed
    if(sfxElapsed > 0)
    {
      sfxElapsed -= Time.deltaTime;
      if(sfxElapsed <= 0)
      {
        sfxElapsed = 0;
      }
    }
  }
}

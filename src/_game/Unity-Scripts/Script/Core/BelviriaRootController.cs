/*
 * Scene-wide singleton that loads scenes behind a fade. LoadScene records the target and options,
 * then either calls ExecuteLoadScene at once or passes it as the callback of a FadeIn on
 * BelviriaSceneCover or, for custom transitions, BelviriaTransition. ExecuteLoadScene frees unused
 * assets and loads either synchronously or through the LoadingScene coroutine, whose activation
 * waits for FinishLoading. The customTransition field set by the last LoadScene decides which
 * cover every later fade uses. Pausing and quitting save the selected player's total time.
 */
using System.Collections;
using UnityEngine;

public class BelviriaRootController : BelviriaMonoBehaviour
{	
	// singletone for better performance
	public static BelviriaRootController instance;
	
	// Use this for initialization
	void Awake ()
	{
		// if we found a singleton in the scene, destroy this instance
		if(instance != null && instance != this)
		{
			// Destroy(this) removes only the duplicate component, not its GameObject.
			Object.Destroy(this);
			return;
		}
		
		// store the instance
		instance = this;
    
    loadingTextLength = loadingTexts.Length;
	}
	
	public void ForceShowStaticSceneLoading()
	{
	}
  
  // scene text info
  string[] loadingTexts = new string[] {"Loading", "Loading.", "Loading..", "Loading...", "Loading...."};
  float textDelay = 0.1f;
  int curLoadingTextIndex;
  float textElapsed;
  int loadingTextLength;
  
  void UpdateLoadingText()
  {
  }
  
	string currentLoadedScene = "";
  public float transitionDelay = 0.2f;
	/// <summary>
	/// reverseTransitionMode flips the requested transition, so a call with customTransition false
	/// uses BelviriaTransition when it is set. BelviriaBranding calls this with fadeOutFirst true,
	/// which takes the fade-first path.
	/// </summary>
	public void LoadScene(string scene, float delay = 0, bool customTransition = false, bool fadeOutFirst = false, bool showStaticLoading = true, bool autoFadeIn = true)
	{
		this.customTransition = customTransition;
    
    if(reverseTransitionMode)
    {
      customTransition = !customTransition;
      this.customTransition = customTransition;
    }
    
		autoFadeInAfterSceneChange = autoFadeIn;
		
    if(BelviriaGameData.showLogs)
  		Debug.Log("Load Scene " + scene);
    
    currentLoadedScene = scene;
    
    // reset
    curLoadingValue = 0;
    
    // reset text
    UpdateLoadingText();
    
    // update elapsed
		beforeTransitionDelay = delay;
		beforeTransitionElapsed = 0;

    // loading bar
		IsCheckLoadingBarComplete = false;
    IsFinishDelay = false;
		
    // let's fade in first ( fade in from current view )
    if(!fadeOutFirst)
    {
      // load scene
      ExecuteLoadScene();
    }
    else
    {
      // basic
      if(!customTransition)
      {
        BelviriaSceneCover.core.FadeIn(transitionDelay, ExecuteLoadScene);
      }
      // custom
      else
      {
        BelviriaTransition.core.FadeIn(transitionDelay, ExecuteLoadScene);
      }
    }
	}
  
  float frameFreq = 30.0f;
  
  /// <summary>
  /// With zero delay the scene loads now. A synchronous load fades the cover out straight away when
  /// autoFadeInAfterSceneChange is set, while the async path leaves that to FinishLoading. A
  /// nonzero delay only sets waitingMode and resets the elapsed time.
  /// </summary>
  void ExecuteLoadScene()
  {
    // after initial effect, we'll show static loading first
	  ForceShowStaticSceneLoading();

    // avoid memory hiccups when performing level load
    Resources.UnloadUnusedAssets();
		
		// no delay, execute load right away
		if(beforeTransitionDelay == 0)
		{
			waitingMode = false;
			beforeTransitionElapsed = beforeTransitionDelay;
			
      if(useAsyncLoading)
			   StartCoroutine( LoadingScene() );
      else
        { Application.LoadLevel(currentLoadedScene); if(autoFadeInAfterSceneChange) FadeOutLoading(); }
		}
    // has delay, delay load to run
		else
		{
			waitingMode = true;
			beforeTransitionElapsed = 0;
		}
  }
	
  /// <summary>
  /// Clears waitingMode and loads; unlike the synchronous branch of ExecuteLoadScene, it starts no
  /// fade after Application.LoadLevel.
  /// </summary>
  void LoadSceneFromTransitionDelay()
  {
		waitingMode = false;
    
    if(useAsyncLoading)
		  StartCoroutine( LoadingScene() );
    else
      Application.LoadLevel(currentLoadedScene);
  }

	bool waitingMode;
	float beforeTransitionDelay;
	float beforeTransitionElapsed;
	bool customTransition;
	
	bool showMemoryItems;
	bool autoFadeInAfterSceneChange = true;
	
	bool IsCheckLoadingBarComplete;
  bool IsFinishDelay;
  
  float completeLoadBarElapsed;
  float afterLoadBarElapsed;
  
  float completeLoadBarDelay = 0.5f;
  float afterLoadBarDelay = 0.5f;
  
	[Tooltip("If current mode set to custom, it will set to basic fade in/out, vice versa")]
	public bool reverseTransitionMode;
  
	public bool useAsyncLoading;
	
	int curLoadingValue; 	// store loading value
  /// <summary>
  /// Reads the customTransition field as the most recent LoadScene set it, after any reversal.
  /// </summary>
  public void FadeOutLoading()
  {
    if(!customTransition)
    {
      BelviriaSceneCover.core.FadeOut(transitionDelay);
    }
    else
    {
      BelviriaTransition.core.FadeOut(transitionDelay);
    }
  }
	
	AsyncOperation loadAsync;	// async scene loader
	IEnumerator LoadingScene()
	{
		loadAsync = Application.LoadLevelAsync(currentLoadedScene);
    
    if(BelviriaGameData.showLogs)
      Debug.Log("Loading Scene : " + currentLoadedScene);
    
    // Keeps the loaded scene from activating until FinishLoading sets this to true.
    loadAsync.allowSceneActivation = false;
		
    while (!loadAsync.isDone)
    {
      UpdateLoadingText();
      break;
    }
    
    InitDelayAfterLoading();
    yield break;
	}
	
	/// <summary>
	/// Sets IsCheckLoadingBarComplete and restarts completeLoadBarElapsed from 0.
	/// </summary>
	void InitDelayAfterLoading()
	{
    IsCheckLoadingBarComplete = true;
    completeLoadBarElapsed = 0;
	}
	
	void FinishLoading()
	{
		// loadAsync is nulled at the end, so only the first call after an async load clears
		// dialogs, activates the scene and, when auto fade-in is on, fades the cover out.
		if(loadAsync != null)
		{			
			BelviriaDialogController.core.RemoveAllDialog();
			
			// now we can allow scene loading, press any key to continue or something similar
			loadAsync.allowSceneActivation = true;
			
      if(autoFadeInAfterSceneChange)
      {
        if(!customTransition)
        {
          BelviriaSceneCover.core.FadeOut(transitionDelay);
        }
        else
        {
          BelviriaTransition.core.FadeOut(transitionDelay);
        }
      }
      
			loadAsync = null;
		}
	}
	
	/// <summary>
	/// GUILayout calls only work inside OnGUI, so this must be called from there.
	/// </summary>
	void MemoryItem()
	{
		GUILayout.Label ("All " + Resources.FindObjectsOfTypeAll (typeof(Object)).Length);
		GUILayout.Label ("Textures " + Resources.FindObjectsOfTypeAll (typeof(Texture)).Length);
		GUILayout.Label ("AudioClips " + Resources.FindObjectsOfTypeAll (typeof(AudioClip)).Length);
		GUILayout.Label ("Meshes " + Resources.FindObjectsOfTypeAll (typeof(Mesh)).Length);
		GUILayout.Label ("Materials " + Resources.FindObjectsOfTypeAll (typeof(Material)).Length);
		GUILayout.Label ("GameObjects " + Resources.FindObjectsOfTypeAll (typeof(GameObject)).Length);
		GUILayout.Label ("Components " + Resources.FindObjectsOfTypeAll (typeof(Component)).Length);
	}
	
	void OnDestroy()
	{
	}
  
  void OnApplicationPause(bool cond)
  {
    // Only pausing saves, not resuming. PlayerPrefs.Save writes the data to disk at once, since a
    // paused mobile app can be closed without reaching OnApplicationQuit.
    if(cond)
    {
			BelviriaSavePlayer data = BelviriaUserData.GetSelectedPlayerData();
			if(data != null)
			{
				data.SaveTotalTime();
				PlayerPrefs.Save();
			}
    }
  }
	
	void OnApplicationQuit()
	{		
		// Same save as on pause, skipped when no player is selected.
		BelviriaSavePlayer data = BelviriaUserData.GetSelectedPlayerData();
		if(data != null)
		{
			data.SaveTotalTime();
			PlayerPrefs.Save();
		}
	}
}

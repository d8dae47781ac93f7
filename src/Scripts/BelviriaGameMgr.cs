/*
 * Runs one gameplay session of a swipe puzzle, for built-in chapter levels and for levels fetched
 * from an online server, from loading a level through input, hints and completion rewards to
 * leaving. Activate schedules StartGame, which builds the level through the platform manager and
 * passes Animate as the callback; Animate slides the HUD in and sets IsGameRunning, the flag that
 * gates input, retry, back and completion. Each restart goes through DestroyLevel, whose HUD-out
 * tween calls StartGame again, so retry, hint purchase and skipping all share one path. Swipes are
 * read in Update, turned into one of four directions and applied to each active unit that isn't
 * falling. Swipes made while a unit is still moving are queued for later. The online flags, the
 * hint array and the movement history are shared state that these paths set and clear in a fixed
 * order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;

using UnityEngine.Advertisements;

public class BelviriaGameMgr : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake to the instance that woke last; other scripts reach the manager through it.
	/// </summary>
	public static BelviriaGameMgr core;
	public MainMenu mainMenuController;
	public GameObject gameCanvas;
	public BelviriaMenuIA iaMenu;
	public Camera levelCamera;
	public BelviriaPlatformMgr platformMgr;
	public BelviriaPlatformEditor platformEditor;
	public Text levelLabel;
	public RectTransform topPanelRect;
	public RectTransform helpBtnRect;
	public RectTransform nightBtnRect;
	public BelviriaChapterData currentChapterData;
	public BelviriaLevelData currentLevelData;

	/// <summary>
	/// Chapter and level numbers. Activate overwrites them from the selected chapter and level IDs
	/// when those are non-empty, and StartGame turns them back into strings to look up level data.
	/// </summary>
	public int gameChapter = 1;
	public int gameLevel = 1;

	// Night Mode Stuff
	[Header("Night Mode")]
	public Button nightModeBtn;
	public Sprite nightModeBtn_Moon;
	public Sprite nightModeBtn_Sun;
	public Image topBGImage;
	public Color topBGImageDayColor = Color.white;
	public Color topBGImageNightColor = Color.white;

	// Touch Data
	[Header("Touch Data")]
	const int MAX_TOUCH = 1;
	/// <summary>
	/// There is one touch slot (MAX_TOUCH), so only finger ID 0 is tracked; TOUCH_NONE marks a slot
	/// with no action.
	/// </summary>
	const int TOUCH_NONE = -1;
	const int TOUCH_CHARACTER = 0;
	const int TOUCH_ANY = 1;
	/// <summary>
	/// Most swipes that can wait in recordedTouchData while a unit is still moving; see MoveUnit.
	/// </summary>
	const int maxRecordedTouchData = 5;
	/// <summary>
	/// One entry per tracked finger, indexed by finger ID; holds where the touch started, its last
	/// position and whether a swipe is still open.
	/// </summary>
	private TouchData[] touchData;

	[Header("Complete Stuff")]
	public BelviriaGameOver gameOver;
	public BelviriaGameChestWindow chestRewardWindow;
	public BelviriaGameCharacterGacha characterGachaWindow;

	/// <summary>
	/// True only between Animate and the next completion, restart, retry or exit. Update, the help
	/// and night buttons, LevelComplete and RestartWithInterval return early when it is false,
	/// which also stops one event from being handled twice.
	/// </summary>
	public bool IsGameRunning;
	public bool activeOnStart = false;

	private BelviriaSavePlayer savePlayerData;

	public BelviriaMenuShop menuShop;

	[Header("Character Data")]
	public List<BelviriaUnit> activeUnits = new List<BelviriaUnit>();
	public Transform characterUIContainer;

	/// <summary>
	/// Pools looked up by name in Awake. The UI pool spawns the confetti effect, and the game pool
	/// takes back items still held by units.
	/// </summary>
	SpawnPool uiPool;
	SpawnPool gamePool;

	public Text totalCoinText;

	/// <summary>
	/// Smallest per-frame finger movement, measured in screen units as |dx| + |dy|, that closes a
	/// swipe.
	/// </summary>
	public float swipeThreshold = 5f;
	/// <summary>
	/// Holds the last direction applied or queued. A queued swipe is dropped when it equals this
	/// value, so repeating one direction while units move queues it only once in a row.
	/// </summary>
	[Header("Touch Record Data")]
	private int lastSwipeDirection = -1;

	public BelviriaHelper gameHelper;
	/// <summary>
	/// Raw swipe directions of the successful moves in the current attempt. It is reset by
	/// StartGame and DestroyLevel and joined into a comma list by GetMovementHistoryData.
	/// </summary>
	public List<int> movementHistory;
	/// <summary>
	/// First-in, first-out queue of directions swiped while a unit was moving, replayed one at a
	/// time by CheckNextRecordedSwipe.
	/// </summary>
	private List<int> recordedTouchData = new List<int>();

	/// <summary>
	/// While true, Escape can't open the back prompt from plain gameplay. ActivateESC clears it
	/// when the HUD finishes sliding in, and every restart, retry and skip sets it again.
	/// </summary>
	private bool pauseESCBackBtn = true;

	// Online Stuff
	[Header("Online Stuff")]
	public bool IsOnlineMode = false;
	/// <summary>
	/// Set when the next StartGame should rebuild the cached online level instead of fetching a new
	/// one; StartGame clears it when it uses it.
	/// </summary>
	private bool IsOnlineRetryTriggered = false;
	public int currentOnlineLevelID = -1;
	private string currentOnlineLevelName = string.Empty;
	/// <summary>
	/// The last fetched online level is cached in these fields, so a retry or a hint restart can
	/// rebuild it without another server request.
	/// </summary>
	private string currentOnlineLevelData = string.Empty;
	private string currentOnlineObjectData = string.Empty;
	private string currentOnlinePlayerName = string.Empty;
	private string currentOnlineHint = string.Empty;
	private string currentOnlineLevelOwnerID = string.Empty;
	public int currentOnlineLevelLikes = 0;
	private float currentOnlineOrthosize;
	/// <summary>
	/// True when the fetched online level was swapped for a random local level. Such a level has ID
	/// -1, and its completion is not reported to the server.
	/// </summary>
	private bool IsOnlineLevelSkimmingActive = false;
	/// <summary>
	/// Set when the fetch failed or returned an error. It lets OnBackBtnTriggered run while no
	/// level is running, and it skips that method's confirmation.
	/// </summary>
	private bool IsOnlineLevelLoadFailed = false;
	public Button skipBtn;
	public RectTransform skipBtnRect;
	/// <summary>
	/// True once the player has made a successful move on the current online level, or retried it.
	/// It decides whether back and skip ask the player to give up and report a failure.
	/// </summary>
	public bool IsOnlineLevelPlayed = false;
	public BelviriaHealthBarMgr healthMgr;
	/// <summary>
	/// Asks for one health point to be taken after the next level build. An online retry sets it
	/// and Animate uses it, so the loss shows once the HUD is back.
	/// </summary>
	private bool IsDecreasingHealth = false;

	public BelviriaOnlineLikeLevelDialog likeLevelDialog;
	public BelviriaGameDailyRewards dailyRewards;

	/// <summary>
	/// The "UI" and "Game" pools must already be registered with the PoolManager when this runs,
	/// since they are looked up by name with no fallback here.
	/// </summary>
	private void Awake(){
		core = this; 
		touchData = new TouchData[MAX_TOUCH];
		for(int i = 0; i < MAX_TOUCH; i++){
			touchData[i] = new TouchData();
			touchData[i].touchID = TOUCH_NONE;
			touchData[i].startTouchPos = Vector3.zero;
			touchData[i].curTouchPos = Vector3.zero;
			touchData[i].swipeVelocity = Vector2.zero; 
			touchData[i].lastPosition = Vector2.zero;
			touchData[i].IsSwiping = false;
		}
		IsGameRunning = false;

		uiPool = PathologicalGames.PoolManager.Pools["UI"];
		gamePool = PathologicalGames.PoolManager.Pools["Game"];
	}

	/// <summary>
	/// Switches the HUD between online and offline layouts. Online mode refills health to
	/// BelviriaGameData.ONLINE_LEVEL_HEALTH, shows skip again through ResetOnlineInfo, and shows
	/// the like buttons in place of the completion retry button. Offline mode hides skip, health
	/// and the like buttons. Call it before Activate, because InitAnimation and StartGame read
	/// IsOnlineMode.
	/// </summary>
	public void SetOnlineMode(bool cond){
		IsOnlineMode = cond;
		if(cond){
			healthMgr.Init(BelviriaGameData.ONLINE_LEVEL_HEALTH);
			ResetOnlineInfo();
			healthMgr.gameObject.SetActive(true);
			IsDecreasingHealth = false;
			IsOnlineLevelSkimmingActive = false;
			completeLikeButton.gameObject.SetActive(true);
			completeRetryButton.gameObject.SetActive(false);
			likeButton.gameObject.SetActive(true);
		} else {
			DisableSkip();
			healthMgr.gameObject.SetActive(false);
			completeLikeButton.gameObject.SetActive(false);
			completeRetryButton.gameObject.SetActive(true);
			likeButton.gameObject.SetActive(false);
			IsOnlineLevelPlayed = false;
		}
	}

	void Start(){
		if(activeOnStart){
			Activate();
		}
		movementHistory = new List<int>();
	}

	/// <summary>
	/// Resets the per-session flags, puts the HUD at its start positions and uses Invoke to run
	/// StartGame half a second later. IsGameRunning stays false until the level's build animation
	/// calls Animate. int.Parse throws if a selected ID is not numeric.
	/// </summary>
	public void Activate(){
		IsGameRunning = false;
		IsOnlineLevelLoadFailed = false;
		IsOnlineLevelPlayed = false;
		IsDecreasingHealth = false;
		InitAnimation();
		if(!string.IsNullOrEmpty(BelviriaGameData.currentSelectedChapterData.chapterID)){
			gameChapter = int.Parse(BelviriaGameData.currentSelectedChapterData.chapterID);
		}
		if(!string.IsNullOrEmpty(BelviriaGameData.currentSelectedLevelData.levelID)){
			gameLevel = int.Parse(BelviriaGameData.currentSelectedLevelData.levelID);
		}
		BelviriaGameData.fromGameplay = true;
		gameObject.SetActive(true);
		gameCanvas.SetActive(true);
		levelCamera.gameObject.SetActive(true);
		Invoke("StartGame", 0.5f);
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlayGameBGM(BelviriaResource.instance.gameBGM01);
		}
		nightModeBtn.interactable = true;
		savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		RefreshCoinInfo();
		if(BelviriaServiceAnalytics.core != null){
			BelviriaServiceAnalytics.core.SendView("Scene_Gameplay");
		}
	}

	/// <summary>
	/// Tears the level down without the HUD tween, so StartGame is not scheduled again.
	/// </summary>
	public void Deactivate(){
		DestroyLevel(false);
		gameObject.SetActive(false);
		gameCanvas.SetActive(false);
		levelCamera.gameObject.SetActive(false);
		IsGameRunning = false;
	}

	/// <summary>
	/// Puts the help, night and top-panel rects, and online also the skip button and health bar, at
	/// the positions Animate tweens from. For example, the help button starts at y -50 and Animate
	/// moves it to 65.
	/// </summary>
	public void InitAnimation(){
		helpBtnRect.anchoredPosition = new Vector2(65f, -50f);
		nightBtnRect.anchoredPosition = new Vector2(-85f, -85f);
		topPanelRect.anchoredPosition = new Vector2(0f, 75f);
		if(IsOnlineMode){
			skipBtnRect.anchoredPosition = new Vector2(90f, -164f);
			healthMgr.InitAnimation();
		}
	}

	/// <summary>
	/// The platform manager calls this when the level build animation ends. It slides the HUD in
	/// over 0.3 s and turns input on by setting IsGameRunning. In online mode it also applies a
	/// health loss left pending by a retry.
	/// </summary>
	public void Animate(){
		helpBtnRect.gameObject.SetActive(true);
		nightBtnRect.gameObject.SetActive(true);
		topPanelRect.gameObject.SetActive(true);
		helpBtnRect.DOAnchorPosY(65f, 0.3f);
		// Escape comes back only when this tween ends, after its 0.15 s delay plus 0.3 s, which is
		// later than the other HUD tweens, so a back press can't land mid-transition.
		nightBtnRect.DOAnchorPosY(85f, 0.3f).SetDelay(0.15f).OnComplete(ActivateESC);
		topPanelRect.DOAnchorPosY(-50f, 0.3f);
		IsGameRunning = true;
		if(IsOnlineMode){
			if(IsDecreasingHealth){
				IsDecreasingHealth = false;
				healthMgr.DecreaseHealth();
			}
			skipBtnRect.gameObject.SetActive(true);
			skipBtnRect.DOAnchorPosX(-65f, 0.3f).SetDelay(0.2f);
			healthMgr.Animate();
		}
	}

	private void ActivateESC(){
		pauseESCBackBtn = false;
	}

	private void FadeOutSPTransition(){
		BelviriaSPTransition.core.FadeOut(StartGame);
	}

	public Button completeRetryButton;
	public Button completeLikeButton;
	public Button likeButton;

	[Header("Hints")]
	public bool IsShowingHint;
	public bool IsHintWrongTriggered;
	private int hintChapter;
	private int hintLevel;
	/// <summary>
	/// Direction sequence parsed from the level's hint string. curHintIndex points at the next
	/// expected swipe, and IsHintWrongTriggered stays set after any off-sequence swipe until the
	/// next start.
	/// </summary>
	private int[] hints;
	private int curHintIndex;
	private bool IsReusingHint;

	/// <summary>
	/// Runs after every activation and every animated destroy, and does nothing while the platform
	/// editor is active. Offline it looks up the chapter and level data and builds the level only
	/// if both IDs are found. Online it either fetches a new level behind a fade-in or, on a retry,
	/// rebuilds the cached one.
	/// </summary>
	void StartGame(){
		movementHistory = new List<int>();
		if(!platformEditor.IsActive){
			if(!IsOnlineMode){
				currentChapterData = BelviriaGameData.GetChapterData(gameChapter.ToString());
				if(!string.IsNullOrEmpty(currentChapterData.chapterID)){
					currentLevelData = currentChapterData.GetLevelData(gameLevel.ToString());
					if(!string.IsNullOrEmpty(currentLevelData.levelID)){
						string _levelLabel = "Chapter " + gameChapter + "\n" + "Level " + gameLevel;
						GenerateLevel(currentLevelData.levelData, currentLevelData.objectData, currentLevelData.levelOrtoSize, _levelLabel, Animate);

						if(gameHelper != null){
							// With no active hint, chapter 1 levels 1 and 2 show fixed helper
							// values and other levels hide the helper. With a hint, the first
							// direction of the sequence is shown and the wrong-swipe flag is
							// cleared.
							if(!IsShowingHint){
								if(gameChapter == 1 && gameLevel == 1){
									gameHelper.Show(4);
								} else if(gameChapter == 1 && gameLevel == 2){
									gameHelper.Show(5);
								} else {
									gameHelper.Hide();
								}
							} else {
								curHintIndex = 0;
								IsHintWrongTriggered = false;
								gameHelper.Show(hints[curHintIndex]);
							}
						}

						BelviriaServiceAnalytics.core.Log("Play_Chapter_" + gameChapter + "_Level_" + gameLevel, "Gameplay");
					}
				}
			} else {
				// NextOnlineLevel clears IsOnlineRetryTriggered, so skipping fetches a new level.
				// OnRetryBtnTriggered and ShowingHints set it, so those replay the same level.
				if(!IsOnlineRetryTriggered){
					BelviriaSPTransition.core.FadeIn(false, GetLevelDataFromServer);
				} else {
					IsOnlineRetryTriggered = false;
					GenerateCurrentOnlineLevel();
				}
				BelviriaServiceAnalytics.core.Log("Play_Online", "Gameplay");
			}
		}
	}

	/// <summary>
	/// Subscribes before sending the request so the reply reaches GetLevelFinish. GetLevelFinish
	/// unsubscribes itself, so each request gets one callback.
	/// </summary>
	public void GetLevelDataFromServer(){
		BelviriaMysqlConnector.core.OnGetLevelFinish += GetLevelFinish;
		BelviriaMysqlConnector.core.GetLevelFromServer(globalRandom: true);
	}

	/// <summary>
	/// Parses the server reply. A null document is treated as a connection failure. A "Data" root
	/// with error "0" carries Level children, and any other error code shows a failure dialog whose
	/// OK fades out and leaves through OnBackBtnTriggered.
	/// </summary>
	private void GetLevelFinish(BelviriaXML xmlDoc){
		BelviriaMysqlConnector.core.OnGetLevelFinish -= GetLevelFinish;
		IsOnlineLevelLoadFailed = false;
		if(xmlDoc != null) {
			BelviriaXMLNode RootNode = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
			if(RootNode != null){
				string error = RootNode.GetAttributes("error");
				if(error == "0") {
					bool globalRandom = RootNode.GetAttributes("globalRandom") == "1" ? true : false;
					int childLength = RootNode.GetChildNodesLength();
					if(childLength > 0){
						for (int i = 0; i < childLength; i++) {
							BelviriaXMLNode child_x = new BelviriaXMLNode(RootNode.ChildNodes()[i]);
							if (child_x.Name == "Level") {
								int level_id = int.Parse(child_x.GetAttributes("level_id"));
								string level_name = child_x.GetAttributes("level_name");
								string player_name = child_x.GetAttributes("player_name");
								string player_id = child_x.GetAttributes("player_id");
								string level_data = child_x.GetAttributes("level_data");
								int likes = int.Parse(child_x.GetAttributes("likes"));
								// level_data packs four ':'-separated fields: level layout, object
								// layout, hint list and camera orthographic size. The size is
								// parsed with the invariant culture so a '.' decimal parses under
								// any device locale; "L:O:1,2:6.5" gives orthosize 6.5.
								string[] tempLevelData = level_data.Split(':');
								string levelData = tempLevelData[0];
								string objectData = tempLevelData[1];
								string hintData = tempLevelData[2];
								float orthosize = float.Parse(tempLevelData[3], System.Globalization.CultureInfo.InvariantCulture);
								if(BelviriaGameData.showLogs){
									Debug.Log(level_name + " - " + likes + " - " + player_name + " - " + player_id + " - " + levelData + " - " + objectData + " - " + hintData + " - " + orthosize);
								}
								currentOnlineLevelID = level_id;
								currentOnlineLevelName = level_name;
								currentOnlinePlayerName = player_name;
								currentOnlineLevelData = levelData;
								currentOnlineObjectData = objectData;
								currentOnlineHint = hintData;
								currentOnlineLevelOwnerID = player_id;
								currentOnlineOrthosize = orthosize;
								currentOnlineLevelLikes = likes;
								bool skim = false;
								if(BelviriaGameData.ONLINE_LEVEL_SKIMMING){
									// Random.Range on ints excludes its upper bound, so chance
									// runs from 0 to 100. The 51 values from 50 to 100 turn
									// skimming on, and only when
									// BelviriaGameData.ONLINE_LEVEL_SKIMMING allows it.
									int chance = Random.Range(0, 101);
									if(chance >= 50){
										skim = true;
									}
								}
								IsOnlineLevelSkimmingActive = skim;
								if(IsOnlineLevelSkimmingActive){
									// Generate random level data then replace level name and player name
									currentOnlineLevelID = -1;
									currentOnlineLevelName = BelviriaProceduralNameGenerator.core.GetRandomLevelName();
									currentOnlinePlayerName = BelviriaProceduralNameGenerator.core.GetRandomPlayerName();
									// The integer upper bounds are exclusive, so the chapter index
									// runs from 1 to Length-2 and the level index from 3 to
									// levelData.Length-2.
									BelviriaChapterData chapterData = BelviriaGameData.allChapterData[Random.Range(1, BelviriaGameData.allChapterData.Length - 1)];
									BelviriaLevelData dummyLevelData = chapterData.levelData[Random.Range(3, chapterData.levelData.Length - 1)];
									currentOnlineLevelData = dummyLevelData.levelData;
									currentOnlineObjectData = dummyLevelData.objectData;
									currentOnlineHint = dummyLevelData.hintData;
									currentOnlineLevelOwnerID = string.Empty;
									currentOnlineOrthosize = dummyLevelData.levelOrtoSize;
									currentOnlineLevelLikes = Random.Range(0, 50);
								}
								// Refills health and shows skip again for the new level before it
								// appears.
								ResetOnlineInfo();
								likeButton.interactable = true;
								// The level is built only after the fade-out finishes, through
								// GenerateCurrentOnlineLevel.
								BelviriaSPTransition.core.FadeOut(GenerateCurrentOnlineLevel);
							}
						}
					}
				} else {
					if(BelviriaDialogController.core != null){
						// Setting this flag lets the later back press run even though no level is
						// running.
						IsOnlineLevelLoadFailed = true;
						BelviriaDialogController.core.RemoveAllDialog();
						BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF,
							string.Empty,
							"Find level failed!"+"\n" +
							"Error Code : " + error,
							buttonType: BelviriaDialogController.Submit.OK, leftButtonCallback: OnlineLevelFailed,
							leftButtonLabel: "Ok", rightButtonLabel: "Cancel");
						if(BelviriaResource.instance != null){
							BelviriaResource.instance.PlaySelectSFX();
						}
					}
				}
			}
		} else {
			if(BelviriaDialogController.core != null){
				IsOnlineLevelLoadFailed = true;
				BelviriaDialogController.core.RemoveAllDialog();
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF,
					string.Empty,
					"Please check your Internet Connection!",
					buttonType: BelviriaDialogController.Submit.OK, leftButtonCallback: OnlineLevelFailed,
					leftButtonLabel: "Ok", rightButtonLabel: "Cancel");
				if(BelviriaResource.instance != null){
					BelviriaResource.instance.PlaySelectSFX();
				}
			}
		}
	}

	/// <summary>
	/// Fades out, then leaves through OnBackBtnTriggered. Because IsOnlineLevelLoadFailed is set,
	/// that method returns home without asking.
	/// </summary>
	private void OnlineLevelFailed(){
		BelviriaSPTransition.core.FadeOut(OnBackBtnTriggered);
	}

	/// <summary>
	/// Builds the cached online level with a label showing its name and, in smaller rich text, its
	/// author. If a hint is active, the hint sequence restarts from its first step.
	/// </summary>
	private void GenerateCurrentOnlineLevel(){
		string _levelLabel = currentOnlineLevelName + "\n" + "<size='30'>by " + currentOnlinePlayerName + "</size>";
		GenerateLevel(currentOnlineLevelData, currentOnlineObjectData, currentOnlineOrthosize, _levelLabel, Animate);
		if(IsShowingHint){
			IsHintWrongTriggered = false;
			curHintIndex = 0;
			gameHelper.Show(hints[curHintIndex]);
		}
	}

	/// <summary>
	/// Sets the label and camera zoom, then lets the platform manager build the level. The
	/// callback, Animate here, is what starts play.
	/// </summary>
	private void GenerateLevel(string levelData, string objectData, float orthoSize, string _levelLabel, TweenCallback animFinishCallback){
		levelLabel.text = _levelLabel;
		levelCamera.orthographicSize = orthoSize;
		platformMgr.GenerateLevel(levelData, objectData, animFinishCallback);
	}

	/// <summary>
	/// Delayed restart for an attempt that ends without completion. The IsGameRunning check means
	/// only the first call per attempt counts. Outside the editor it later calls
	/// OnRetryOnlineLevelFallinHole, which sets IsGameRunning back to true so the guard in
	/// OnRetryBtnTriggered lets the retry through. Inside the editor, the editor restarts.
	/// </summary>
	public void RestartWithInterval(float delay = 1f){
		if(!IsGameRunning){
			return;
		}
		IsGameRunning = false;
		if(!platformEditor.IsActive){
			Invoke("OnRetryOnlineLevelFallinHole", delay);
		} else {
			platformEditor.Invoke("OnRestartTriggered", delay);
		}
	}

	/// <summary>
	/// The IsGameRunning guard makes this run once per attempt. Queued swipes are cleared so none
	/// replay after the win. The completion screen then shows after 0.5 s, or the editor's submit
	/// window opens.
	/// </summary>
	public void LevelComplete(){
		if(!IsGameRunning){
			return;
		}
		IsGameRunning = false;
		ClearRecordedSwipe();
		if(BelviriaGameData.showLogs){
			Debug.Log("Hints :" + GetMovementHistoryData());
		}
		if(!platformEditor.IsActive){
			Invoke("ShowCompleteDialog", 0.5f);
		} else {
			platformEditor.ShowSubmitWindow();
		}
	}

	/// <summary>
	/// Joins movementHistory with commas and trims the trailing one: entries 2, 0, 3 build "2,0,3,"
	/// and return "2,0,3". An empty history returns an empty string.
	/// </summary>
	public string GetMovementHistoryData(){
		string result = string.Empty;
		int count = movementHistory.Count;
		for(int i = 0; i < count; i++){
			result += movementHistory[i] + ",";
		}
		if(result.Length > 0){
			result = result.Substring(0, result.Length - 1);
		}
		return result;
	}

	private void AnimateHelpBtnFinish(){
		helpBtnRect.gameObject.SetActive(false);
	}

	private void AnimateNightBtnFinish(){
		nightBtnRect.gameObject.SetActive(false);
	}

	private void AnimateTopPanelFinish(){
		topPanelRect.gameObject.SetActive(false);
	}

	private void AnimateSkipButtonFinish(){
		skipBtnRect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Completion screen and bookkeeping. It slides the HUD out. Offline it gives the first-clear
	/// or repeat reward, submits the completed-level count and unlocks the next level. On a
	/// chapter's last level it also finishes the chapter, reports that chapter's achievement and
	/// unlocks the next chapter. Online it gives the online reward and reports the result to the
	/// server unless the level was skimmed. Player data is saved once, after all changes.
	/// </summary>
	private void ShowCompleteDialog(){
		if(savePlayerData == null){
			savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		}
		//	Animate here
		helpBtnRect.DOAnchorPosY(-50f, 0.3f).OnComplete(AnimateHelpBtnFinish);
		nightBtnRect.DOAnchorPosY(-85f, 0.3f).OnComplete(AnimateNightBtnFinish);
		topPanelRect.DOAnchorPosY(80f, 0.3f).OnComplete(AnimateTopPanelFinish);
		if(IsOnlineMode){
			healthMgr.AnimateOut();
			skipBtnRect.DOAnchorPosX(90f, 0.3f).OnComplete(AnimateSkipButtonFinish);
			// The completion screen's like button copies whether the in-game like button is still
			// interactable.
			completeLikeButton.interactable = likeButton.interactable;
		}
		if(!IsOnlineMode){
			// The finished flag is read before CompleteUnfinishedLevelReward sets it through
			// FinishLevel, so only the first clear gets the first-clear reward.
			if(!savePlayerData.GetLevelSaveData(gameChapter.ToString(), gameLevel.ToString()).finished){
				CompleteUnfinishedLevelReward();
				
			} else {
				CompleteFinishedLevelReward();
			}
			BelviriaServiceCenter.core.SubmitScore(savePlayerData.totalCompletedChapterLevel, "YOUR_LEADERBOARD_ID_CHAPTER_LEVELS_COMPLETED");

			// Levels are numbered 1 to levelData.Length. With 10 levels, clearing level 9 gives
			// nextLevel 10, which is below 11, so level 10 unlocks. Clearing level 10 gives 11,
			// unlocks nothing, and takes the chapter-finish branch below because gameLevel equals
			// Length.
			int nextLevel = gameLevel + 1;
			int limitedLevel = currentChapterData.levelData.Length + 1;
			if(nextLevel < limitedLevel){
				savePlayerData.UnlockLevel(currentChapterData.chapterID, nextLevel.ToString());
			}
			RefreshCoinInfo();
			if(gameLevel != currentChapterData.levelData.Length){
				gameOver.Activate(gameChapter, gameLevel, false, false, false, string.Empty);
			} else {
				gameOver.Activate(gameChapter, gameLevel, false, true, false, string.Empty);
				int limitedChapter = BelviriaGameData.allChapterData.Length + 1;
				savePlayerData.FinishChapter(gameChapter.ToString());
				if(gameChapter == 1){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_01_COMPLETE");
				} else if(gameChapter == 2){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_02_COMPLETE");
				} else if(gameChapter == 3){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_03_COMPLETE");
				} else if(gameChapter == 4){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_04_COMPLETE");
				} else if(gameChapter == 5){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_05_COMPLETE");
				} else if(gameChapter == 6){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_06_COMPLETE");
				} else if(gameChapter == 7){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_07_COMPLETE");
				} else if(gameChapter == 8){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_08_COMPLETE");
				} else if(gameChapter == 9){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_09_COMPLETE");
				} else if(gameChapter == 10){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_10_COMPLETE");
				} else if(gameChapter == 11){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_11_COMPLETE");
				} else if(gameChapter == 12){
					BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_CHAPTER_12_COMPLETE");
				}
				// Chapters use the same bound. With 12 chapters, finishing chapter 12 gives
				// nextChapter 13, which is not below 13, so nothing unlocks.
				int nextChapter = gameChapter + 1;
				if(nextChapter < limitedChapter){
					savePlayerData.UnlockChapter(nextChapter.ToString());
				}
			}
		} else {
			CompleteUnfinishedLevelReward();
			BelviriaServiceCenter.core.SubmitScore(savePlayerData.totalCompletedCreationLevel, "YOUR_LEADERBOARD_ID_ONLINE_LEVELS_COMPLETED");
			gameOver.Activate(gameChapter, gameLevel, false, false, true, currentOnlinePlayerName);
		}
		savePlayerData.SavePlayerData();
		StoppingHint();

		uiPool.Spawn(BelviriaResource.instance.confettiEffect);
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.fanfareSFX);
		}

		if(!IsOnlineMode){
			BelviriaServiceAnalytics.core.Log("Complete_Chapter_" + gameChapter + "_Level_" + gameLevel, "Gameplay");
		} else {
			// Clearing the played flag means a back press on the completion screen is not treated
			// as giving up.
			IsOnlineLevelPlayed = false;
			if(!IsOnlineLevelSkimmingActive){
				BelviriaMysqlConnector.core.OnOnlineLevelFinish += OnOnlineLevelFinish;
				// Reports the win along with the remaining health; the reply handler only removes
				// open dialogs.
				BelviriaMysqlConnector.core.FinishOnlineLevel(currentOnlineLevelID, true, healthMgr.curHealth);
			} else {
				IsOnlineLevelSkimmingActive = false;
			}
			BelviriaServiceAnalytics.core.Log("Complete_Online", "Gameplay");
		}
	}

	/// <summary>
	/// Opens the like dialog with the current level's details; for a skimmed level the ID passed is
	/// -1.
	/// </summary>
	public void OnLikeLevelTriggered(){
		likeLevelDialog.Activate(currentOnlineLevelID, currentOnlineLevelName, currentOnlinePlayerName, currentOnlineLevelLikes);
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
	}

	private void OnOnlineLevelFinish(BelviriaXML xmlDoc){
		BelviriaMysqlConnector.core.OnOnlineLevelFinish -= OnOnlineLevelFinish;
		BelviriaDialogController.core.RemoveAllDialog();
	}

	/// <summary>
	/// First-clear rewards. Offline it increments the completed-level count and marks the level
	/// finished. Online it increments the completed-creation count and an event. In both cases a
	/// rate prompt is scheduled 0.7 s later on every sixth completion (6, 12, 18…) until the player
	/// rates or declines. Coins are then added, the game-over screen is told the amount, and six
	/// achievements are incremented.
	/// </summary>
	private void CompleteUnfinishedLevelReward(){
		if(!IsOnlineMode){
			savePlayerData.totalCompletedChapterLevel++;
			savePlayerData.FinishLevel(gameChapter.ToString(), gameLevel.ToString());
			if(savePlayerData.totalCompletedChapterLevel % 6 == 0 && !savePlayerData.alreadyRated){
				Invoke("RateGame", 0.7f);
			}

			int gainedCoins = BelviriaGameData.COMPLETED_LEVEL_BONUS_COIN;
			savePlayerData.coins += gainedCoins;
			MainMenu.core.RefreshAllCoinInfo();
			if(BelviriaResource.instance != null){
				BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
			}
			gameOver.GetCoinReward(gainedCoins);
		} else {
			savePlayerData.totalCompletedCreationLevel++;
			if(savePlayerData.totalCompletedCreationLevel % 6 == 0 && !savePlayerData.alreadyRated){
				Invoke("RateGame", 0.7f);
			}

			int gainedCoins = BelviriaGameData.COMPLETED_ONLINE_LEVEL_BONUS_COIN;
			savePlayerData.coins += gainedCoins;
			MainMenu.core.RefreshAllCoinInfo();
			if(BelviriaResource.instance != null){
				BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
			}
			gameOver.GetCoinReward(gainedCoins);
			if(BelviriaServiceQuestsAndEvents.core != null){
				BelviriaServiceQuestsAndEvents.core.IncrementEvent("YOUR_EVENT_ID_COMPLETED_ONLINE_LEVEL");
			}
		}
		BelviriaServiceCenter.core.IncrementAchievement("YOUR_ACHIEVEMENT_ID_DEFEAT_ENEMIES");
		BelviriaServiceCenter.core.IncrementAchievement("YOUR_ACHIEVEMENT_ID_REWARDING_QUEST");
		BelviriaServiceCenter.core.IncrementAchievement("YOUR_ACHIEVEMENT_ID_ADVENTURING_QUEST");
		BelviriaServiceCenter.core.IncrementAchievement("YOUR_ACHIEVEMENT_ID_ARDUOUS_QUEST");
		BelviriaServiceCenter.core.IncrementAchievement("YOUR_ACHIEVEMENT_ID_BRUTAL_QUEST");
		BelviriaServiceCenter.core.IncrementAchievement("YOUR_ACHIEVEMENT_ID_SHATTER_CEILING_QUEST");
	}

	/// <summary>
	/// Repeat clear of an offline level: adds COMPLETED_LEVEL_COIN only. There are no counters,
	/// rate prompt or achievements.
	/// </summary>
	private void CompleteFinishedLevelReward(){
		int gainedCoins = BelviriaGameData.COMPLETED_LEVEL_COIN;
		savePlayerData.coins += gainedCoins;
		MainMenu.core.RefreshAllCoinInfo();
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
		}
		gameOver.GetCoinReward(gainedCoins);
	}

	private void RateGame(){
		Debug.Log("Rate Game!!");
		rateDialog.Activate();
	}

	public BelviriaRateDialog rateDialog;

	public void OpenFreeCharacterWindow(){
		characterGachaWindow.Activate(gameOver.rootPanel.gameObject);
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
		}
		BelviriaServiceAnalytics.core.Log("Open_Win_A_Character", "Gameplay");
	}

	public void OpenFreeCoinsWindow(){
		chestRewardWindow.Activate(gameOver.rootPanel.gameObject);
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
		BelviriaServiceAnalytics.core.Log("Open_Free_Spin", "Gameplay");
	}

	/// <summary>
	/// Opens the store page and sets the flag that OnApplicationPause reads on return. It also
	/// marks the player as rated, which stops the every-sixth-completion prompt.
	/// </summary>
	public void RateUs(){
		Application.OpenURL("market://details?id=com.example.swipepuzzle");
		Debug.Log("RATED button pressed");
		BelviriaGameData.rateButtonTriggered = true;
		if(savePlayerData != null){
			savePlayerData.alreadyRated = true;
			savePlayerData.SavePlayerData();
		}
		BelviriaServiceAnalytics.core.Log("RateGame_Rated", "-");
		rateDialog.Deactivate();
	}

	/// <summary>
	/// Leaves alreadyRated unchanged, so the prompt can come back at the next multiple of six.
	/// </summary>
	public void RateRemindMe(){
		Debug.Log("REMIND button pressed");
		BelviriaServiceAnalytics.core.Log("RateGame_RemindMe", "-");
		rateDialog.Deactivate();
	}

	/// <summary>
	/// Declining also sets alreadyRated, so the prompt stops just as it does after rating.
	/// </summary>
	public void RateNever(){
		Debug.Log("DECLINED button pressed");
		if(savePlayerData != null){
			savePlayerData.alreadyRated = true;
			savePlayerData.SavePlayerData();
		}
		BelviriaServiceAnalytics.core.Log("RateGame_Declined", "-");
		rateDialog.Deactivate();
	}

	/// <summary>
	/// Handles the same three outcomes as RateUs, RateRemindMe and RateNever, but for a native
	/// Android dialog result, and it does not close rateDialog.
	/// </summary>
	private void OnRatePopUpClose(AndroidDialogResult result){
		switch(result){
			case AndroidDialogResult.POSITIVE:
				Debug.Log("RATED button pressed");
				BelviriaGameData.rateButtonTriggered = true;
				if(savePlayerData != null){
					savePlayerData.alreadyRated = true;
					savePlayerData.SavePlayerData();
				}
				BelviriaServiceAnalytics.core.Log("RateGame_Rated", "-");
				break;
			case AndroidDialogResult.NEUTRAL:
				Debug.Log("REMIND button pressed");
				BelviriaServiceAnalytics.core.Log("RateGame_RemindMe", "-");
				break;
			case AndroidDialogResult.NEGATIVE:
				Debug.Log("DECLINED button pressed");
				if(savePlayerData != null){
					savePlayerData.alreadyRated = true;
					savePlayerData.SavePlayerData();
				}
				BelviriaServiceAnalytics.core.Log("RateGame_Declined", "-");
				break;
		}
	}

	/// <summary>
	/// Offline it advances gameLevel and restarts while still inside the chapter, otherwise it goes
	/// home; in a 10-level chapter, 10 becomes 11, which is not below 11, so it returns home.
	/// Online it restarts, and StartGame fetches a new level unless IsOnlineRetryTriggered is set.
	/// </summary>
	public void NextLevel(){
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
		if(gameOver.IsShowing){
			gameOver.Deactivate();
		}
		if(!IsOnlineMode){
			gameLevel++;
			int limitedLevel = currentChapterData.levelData.Length + 1;
			if(gameLevel < limitedLevel){
				RestartLevel();
			} else {
				BackToHome();
			}
		} else {
			RestartLevel();
		}
	}

	public void RefreshCoinInfo(){
		if(savePlayerData == null){
			savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		}
		totalCoinText.text = savePlayerData.coins.ToString();
		// The raw coin count is written first, then reformatted in place by the Text extension.
		totalCoinText.ConvertToMoneyFormat();
	}

	/// <summary>
	/// Called with false when the app resumes. If the player left to rate or share, it shows a
	/// thank-you and clears the flag, so the message appears once.
	/// </summary>
	void OnApplicationPause(bool cond){
		if(!cond){
			if(BelviriaGameData.rateButtonTriggered){
				BelviriaGameData.rateButtonTriggered = false;
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF,
					string.Empty,
					"Thank you for your support!",
					BelviriaDialogController.Submit.OK, null, null,
					"Ok", "Cancel");
				if(BelviriaResource.instance != null){
					BelviriaResource.instance.PlaySelectSFX();
				}
			} else if(BelviriaGameData.shareButtonTriggered){
				BelviriaGameData.shareButtonTriggered = false;
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF,
					string.Empty,
					"Thank you for Sharing !! ",
					BelviriaDialogController.Submit.OK, null, null,
					"Ok", "Cancel");
				if(BelviriaResource.instance != null){
					BelviriaResource.instance.PlaySelectSFX();
				}
			}
		}
	}

	/// <summary>
	/// Resets the unit and sets its confused state before tracking it; MoveUnit reverses the swipe
	/// for confused units.
	/// </summary>
	public void AddUnit(BelviriaUnit unit, bool confused){
		unit.ResetParameter();
		unit.SetConfused(confused);
		activeUnits.Add(unit);
	}

	public void RemoveUnit(BelviriaUnit unit){
		activeUnits.Remove(unit);
	}

	/// <summary>
	/// Removes units from the front one at a time. Any item a unit still holds is reset and
	/// returned to the game pool if that pool spawned it. Null entries are simply removed.
	/// </summary>
	public void RemoveAllUnits(){
		while(activeUnits.Count > 0){
			BelviriaUnit unit = activeUnits[0];
			if(unit != null){
				BelviriaTileObject tileObject = unit.pendingItemObject;
				if(tileObject != null){
					tileObject.Reset();
					if(gamePool.IsSpawned(tileObject.transform)){
						gamePool.Despawn(tileObject.transform);
					}
					unit.pendingItemObject = null;
				}
			}
			activeUnits.RemoveAt(0);
		}
	}

	/// <summary>
	/// Back press. It is ignored unless a level is running, the game-over screen is up or an online
	/// load failed. Offline it asks to return to level selection. Online it asks to give up if the
	/// player has moved, leaves at once after a failed load, and otherwise asks to go back.
	/// </summary>
	public void OnBackBtnTriggered(){
		if(!IsGameRunning && !gameOver.IsShowing && !IsOnlineLevelLoadFailed)
			return;
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
		if(!IsOnlineMode){
			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME,
				string.Empty,
				"Back to Level Selection?",
				buttonType: BelviriaDialogController.Submit.OK_Cancel, leftButtonCallback: ExecuteBackTriggered,
				leftButtonLabel: "Ok", rightButtonLabel: "Cancel");
		} else {
			if(IsOnlineLevelPlayed){
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME,
					string.Empty,
					"Give Up and Back to Main Menu?",
					buttonType: BelviriaDialogController.Submit.OK_Cancel, leftButtonCallback: OnGiveUpBackTriggered,
					leftButtonLabel: "Ok", rightButtonLabel: "Cancel");
			} else if(IsOnlineLevelLoadFailed){
				ExecuteBackTriggered();
			}	else {
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME,
					string.Empty,
					"Back to Main Menu?",
					buttonType: BelviriaDialogController.Submit.OK_Cancel, leftButtonCallback: ExecuteBackTriggered,
					leftButtonLabel: "Ok", rightButtonLabel: "Cancel");
			}
		}
	}

	/// <summary>
	/// Leaves first, then reports the online level as failed with 0 health.
	/// </summary>
	private void OnGiveUpBackTriggered(){
		ExecuteBackTriggered();
		BelviriaMysqlConnector.core.OnOnlineLevelFinish += OnOnlineLevelFinish;
		BelviriaMysqlConnector.core.FinishOnlineLevel(currentOnlineLevelID, false, 0);
	}

	/// <summary>
	/// Hides the game-over screen, stops input and any hint, then goes home.
	/// </summary>
	private void ExecuteBackTriggered(){
		if(gameOver.IsShowing){
			gameOver.Deactivate();
		}
		IsGameRunning = false;
		StoppingHint();
		BackToHome();
	}

	/// <summary>
	/// Fades the game music out and starts the menu music. It then tears the level down without the
	/// HUD tween and shows the main menu.
	/// </summary>
	public void BackToHome(){
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.FadeOutGameBGM(0.5f, 0.5f);
			BelviriaResource.instance.PlayBGM(BelviriaResource.instance.mainMenuBGM);
		}
		Deactivate();
		mainMenuController.Activate();
	}

	void ChangeToHome(){
		DestroyLevel(false);
		Application.LoadLevel("MainMenu");
	}

	/// <summary>
	/// Target of the Invoke in RestartWithInterval. Setting IsGameRunning here lets the retry pass
	/// its guard.
	/// </summary>
	public void OnRetryOnlineLevelFallinHole(){
		IsGameRunning = true;
		OnRetryBtnTriggered();
	}

	/// <summary>
	/// Retry, allowed only while a level runs or the game-over screen shows. Offline it just
	/// restarts. Online it marks the next build as a replay of the cached level, marks the level as
	/// played, and queues a one-point health loss that Animate applies. At 0 health it shows a
	/// notice instead and sets IsGameRunning back so play continues. Escape stays blocked until the
	/// HUD returns.
	/// </summary>
	public void OnRetryBtnTriggered(){
		if(!IsGameRunning && !gameOver.IsShowing)
			return;
		bool executeRetry = true;
		if(gameOver.IsShowing){
			gameOver.Deactivate();
		}
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
		IsGameRunning = false;
		if(IsOnlineMode){
			IsOnlineRetryTriggered = true;
			if(healthMgr.curHealth > 0){
				IsDecreasingHealth = true;
				IsOnlineLevelPlayed = true;
			} else {
				executeRetry = false;
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF,
					string.Empty,
					"You are run out of Retry Point" + "\n", 
					buttonType:BelviriaDialogController.Submit.OK, leftButtonCallback: null, rightButtonCallback: null,
					leftButtonLabel: "Ok", rightButtonLabel: "Cancel");
				IsGameRunning = true;
			}
		}
		if(executeRetry){
			RestartLevel();
			if(!IsOnlineMode){
				BelviriaServiceAnalytics.core.Log("Retry_Chapter_" + gameChapter + "_Level_" + gameLevel, "Gameplay");
			} else {
				BelviriaServiceAnalytics.core.Log("Retry_Chapter_Online", "Gameplay");
			}
			pauseESCBackBtn = true;
		}
	}

	/// <summary>
	/// The HUD-out tween inside DestroyLevel calls StartGame when it ends, so this both clears and
	/// rebuilds the level.
	/// </summary>
	public void RestartLevel(){
		DestroyLevel(withAnimation:  true);
	}

	/// <summary>
	/// Hint button, ignored while no level runs or a hint is already showing. An offline level
	/// whose hint was bought before replays it for free. Otherwise a confirmation spends one hint
	/// point, or, with no points, the OK button opens the coin purchase screen. Online, earlier
	/// purchases are not checked, so each use costs a point. Any half-made swipe is dropped.
	/// </summary>
	public void OnHelpBtnTriggered(){
		if(!IsGameRunning)
			return;
		if(IsShowingHint){
			return;
		}
		IsReusingHint = false;
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
		if(savePlayerData != null){
			BelviriaDialogController.core.RemoveAllDialog();
			string chapterIndex = gameChapter.ToString();
			string levelIndex = gameLevel.ToString();
			bool levelAlreadyBoughtHints = false;
			if(!IsOnlineMode){
				levelAlreadyBoughtHints = savePlayerData.GetLevelSaveData(chapterIndex, levelIndex).usingHint;
			}
			if(levelAlreadyBoughtHints){
				IsReusingHint = true;
				ShowingHints();
			} else if(savePlayerData.hints > 0){
				BelviriaDialogController.core.AddDialog(
					DIALOG_TYPE.INGAME,
					string.Empty, 
					"You have " + savePlayerData.hints + " Hint Point." + "\n" +
					"Use 1 Hint Point?",
					BelviriaDialogController.Submit.OK_Cancel, 
					ShowingHints, 
					null,
					"Ok", "Cancel"
				);
			} else {
				BelviriaDialogController.core.AddDialog(
					DIALOG_TYPE.INGAME,
					string.Empty, 
					"You don't have any Hint Point." + "\n" +
					"Buy Hint Point?",
					buttonType: BelviriaDialogController.Submit.OK_Cancel, 
					leftButtonCallback: MainMenu.core.OnPlusCoinTriggered, 
					rightButtonCallback: null,
					leftButtonLabel: "Ok", rightButtonLabel: "Cancel"
				);
			}
		}
		ResetMovemement();
	}

	/// <summary>
	/// Parses the hint string of the current level, or of the cached online level, into directions:
	/// "2,0,3" becomes {2,0,3}, and a string without commas becomes one element. It then starts
	/// hint tracking and spends a point unless reusing. Finally it restarts so the sequence is
	/// followed from the start. Online it sets IsOnlineRetryTriggered so the restart replays the
	/// same level instead of fetching another.
	/// </summary>
	private void ShowingHints(){
		if(!string.IsNullOrEmpty(currentLevelData.levelID) || IsOnlineMode){
			string _hintData = string.Empty;
			if(!IsOnlineMode){
				_hintData = currentLevelData.hintData;
			} else {
				IsOnlineRetryTriggered = true;
				_hintData = currentOnlineHint;
			}
			string[] splittedHintData;
			if(_hintData.Contains(",")){
				splittedHintData = _hintData.Split(',');
			} else {
				splittedHintData = new string[] { _hintData };
			}
			int length = splittedHintData.Length;
			if(length > 0){
				hints = new int[length];
				for(int i = 0; i < length; i++){
					hints[i] = int.Parse(splittedHintData[i]);
				}
				IsShowingHint = true;
				IsHintWrongTriggered = false;
				curHintIndex = 0;
				if(!IsReusingHint){
					// Offline the level is marked as having used a hint, so later presses reuse it
					// for free.
					if(!IsOnlineMode) savePlayerData.UsingHintAtLevel(gameChapter.ToString(), gameLevel.ToString());
					savePlayerData.totalHintSpend++;
					savePlayerData.hints--;
					savePlayerData.SavePlayerData();
				}
				RestartLevel();
				if(!IsOnlineMode){
					hintChapter = gameChapter;
					hintLevel = gameLevel;
					BelviriaServiceAnalytics.core.Log("UseHint_Chapter_" + gameChapter + "_Level_" + gameLevel, "Gameplay");
				} else {
					BelviriaServiceAnalytics.core.Log("UseHint_Online", "Gameplay");
				}
			}
		}
	}

	/// <summary>
	/// Hides the helper even when no hint is active, so it also clears the chapter 1 tutorial
	/// display.
	/// </summary>
	public void StoppingHint(){
		if(IsShowingHint){
			IsShowingHint = false;
			IsHintWrongTriggered = false;
			hintChapter = -1;
			hintLevel = -1;
			curHintIndex = 0;
			hints = null;
		}
		gameHelper.Hide();
	}

	/// <summary>
	/// Toggles day and night based on which sprite the button shows. The button stays disabled
	/// until the 0.5 s colour tween ends, so tweens can't overlap. SetNativeSize resizes the button
	/// to fit the new sprite.
	/// </summary>
	public void OnNightModeBtnTriggered(){
		if(!IsGameRunning)
			return;
		nightModeBtn.enabled = false;
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
		if(nightModeBtn.image.sprite == nightModeBtn_Moon){
			nightModeBtn.image.sprite = nightModeBtn_Sun;
			topBGImage.DOColor(topBGImageDayColor, 0.5f).OnComplete(ReEnableDayNightTransition);
			BelviriaBackgroundSwitcher.core.SwitchToBG1();
			BelviriaServiceAnalytics.core.Log("DayMode", "Gameplay");
		} else {
			nightModeBtn.image.sprite = nightModeBtn_Moon;
			topBGImage.DOColor(topBGImageNightColor, 0.5f).OnComplete(ReEnableDayNightTransition);
			BelviriaBackgroundSwitcher.core.SwitchToBG2();
			BelviriaServiceAnalytics.core.Log("NightMode", "Gameplay");
		}
		nightModeBtn.image.SetNativeSize();
		ResetMovemement();
	}

	private void ReEnableDayNightTransition(){
		nightModeBtn.enabled = true;
	}

	/// <summary>
	/// Clears the history, the level and the units. With animation the HUD slides out and the top
	/// panel's tween calls StartGame when it ends, so the level rebuilds. Without animation nothing
	/// is rescheduled, which is what Deactivate relies on. Escape is blocked in both cases until
	/// Animate's tween re-enables it.
	/// </summary>
	public void DestroyLevel(bool withAnimation = true){
		movementHistory = new List<int>();
		platformMgr.DestroyLevel();
		RemoveAllUnits();
		if(withAnimation){
			helpBtnRect.DOAnchorPosY(-50f, 0.3f);
			nightBtnRect.DOAnchorPosY(-85f, 0.3f);
			if(IsOnlineMode){
				healthMgr.AnimateOut();
				skipBtnRect.DOAnchorPosX(90f, 0.3f);
			}
			topPanelRect.DOAnchorPosY(75f, 0.3f).OnComplete(StartGame);
		}
		pauseESCBackBtn = true;
	}

	/// <summary>
	/// Escape is checked first so it works with dialogs or menus open. Swipes are read only when no
	/// dialog is open, iaMenu is inactive and a level is running.
	/// </summary>
	void Update(){
		CheckEscButton();
		if(BelviriaDialogController.core != null && BelviriaDialogController.core.GetDialogLength() > 0){
			return;
		}
		if(iaMenu != null && iaMenu.gameObject.activeSelf){
			return;
		}
		if(!IsGameRunning){
			return;
		}
		UpdateMovement();
	}

	/// <summary>
	/// Escape handling, active only during gameplay. With no dialog open and escape not frozen, it
	/// closes the first of these that applies: the top BelviriaMenu, the rate dialog (as remind
	/// me), the like dialog, the reward wheel unless it is spinning, the gacha window once its
	/// character info shows, and finally the back prompt when allowed. With a dialog open, an
	/// in-game dialog gets its right action and a notification its left action.
	/// </summary>
	private void CheckEscButton(){
		if(BelviriaGameData.fromGameplay && BelviriaDialogController.core != null && Input.GetKeyUp(KeyCode.Escape)){
			if(BelviriaDialogController.core.GetDialogLength() == 0){
				if(!BelviriaMenu.freezeEscapeBtn){
					if(BelviriaMenu.activeMenus.Count > 0){
						BelviriaMenu activeMenu = BelviriaMenu.activeMenus[BelviriaMenu.activeMenus.Count - 1];
						activeMenu.Deactivate();
					} else if(rateDialog.gameObject.activeSelf){
						RateRemindMe();
					} else if(likeLevelDialog.gameObject.activeSelf){
						likeLevelDialog.Deactivate();
					} else if(chestRewardWindow.gameObject.activeSelf){
						if(!chestRewardWindow.spiningWheel.IsSpinning){
							chestRewardWindow.OnCloseBtnTriggered();
						}
					} else if(characterGachaWindow.gameObject.activeSelf){
						if(characterGachaWindow.characterInfo.gameObject.activeSelf){
							characterGachaWindow.Deactivate();
						}
					} else if(!pauseESCBackBtn && !platformEditor.IsActive && !chestRewardWindow.gameObject.activeSelf && !characterGachaWindow.gameObject.activeSelf){
						OnBackBtnTriggered();
					}
				}
			} else {
				BelviriaDialog activeDialog = BelviriaDialogController.core.GetCurrentActiveDialog();
				if(activeDialog != null){
					if(activeDialog.dialogType == DIALOG_TYPE.INGAME){
						activeDialog.CallRightCallback();
					} else if (activeDialog.dialogType == DIALOG_TYPE.NOTIF){
						activeDialog.CallLeftCallback();
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens a swipe for a slot when a touch begins. lastPosition is set to the start point so the
	/// first velocity is measured from there, and startTouchPos is stored in world space through
	/// Camera.main.
	/// </summary>
	void InitializeMovement(int index = 0){
		touchData[index].startTouchPos = Camera.main.ScreenToWorldPoint(touchData[index].curTouchPos);
		touchData[index].stanbyOnBegin = true;
		touchData[index].lastPosition = touchData[index].curTouchPos;
		touchData[index].swipeVelocity = Vector2.zero;
		touchData[index].IsSwiping = true;
	}

	/// <summary>
	/// Closes the swipe and maps the Atan2 angle to a direction by quadrant around the axes, with
	/// borders at about ±π/4 (0.785) and ±3π/4 (2.355). A frame delta of (10, 3) gives atan2(3, 10)
	/// ≈ 0.29, which lies inside ±0.785, so the result is RIGHT. Because IsSwiping is cleared, one
	/// touch makes at most one move until the next touch begins.
	/// </summary>
	void StopMovement(int index, float radians){
		if(!touchData[index].IsSwiping)
			return;
		touchData[index].stanbyOnBegin = false;
		touchData[index].IsSwiping = false;
		int direction = -1;

		if (radians >= 0.785f && radians < 2.355f){
			direction = VectorEuler.UP;
		} else if (radians < 0.785f && radians >= -0.785f){
			direction = VectorEuler.RIGHT;
		} else if (radians < -0.785f && radians >= -2.355f){
			direction = VectorEuler.DOWN;
		} else if (radians >= 2.355f || radians < -2.355f){
			direction = VectorEuler.LEFT;
		}
		MoveUnit(direction);
	}

	private bool AnyUnitMoving(){
		int size = activeUnits.Count;
		for(int i = 0; i < size; i++){
			BelviriaUnit unit = activeUnits[i];
			if(unit != null && unit.IsMoving){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies a swipe to each unit that isn't falling, unless some unit is still moving, in which
	/// case the direction is queued. Confused units move the opposite way. A blocked move plays a
	/// bump and a frown and clears the queue. The first successful move records the swipe in
	/// movementHistory, advances or breaks the hint, and marks an online level as played.
	/// </summary>
	private void MoveUnit(int direction){
		if(!AnyUnitMoving()){
			int size = activeUnits.Count;

			bool logMovementHistory = false;
			for(int i = 0; i < size; i++){
				BelviriaUnit unit = activeUnits[i];
				if(unit != null && !unit.IsFalling){

					lastSwipeDirection = direction;
					int unitMoveDir = direction;
					if(unit.IsConfused){
						if(direction == VectorEuler.UP){
							unitMoveDir = VectorEuler.DOWN;
						} else if(direction == VectorEuler.DOWN){
							unitMoveDir = VectorEuler.UP;
						} else if(direction == VectorEuler.RIGHT){
							unitMoveDir = VectorEuler.LEFT;
						} else if(direction == VectorEuler.LEFT){
							unitMoveDir = VectorEuler.RIGHT;
						}
					}
					if(!platformMgr.MoveUnit(unit, unitMoveDir)){// Move Failed
						// Bump: turn the unit to face the side it pushed, nudge its body 0.25
						// toward the move while squashing it by 0.25 over 0.15 s, then let
						// BounceBack restore it.
						BelviriaUnitRenderer unitRenderer = unit.transform.GetComponent<BelviriaUnitRenderer>();
						if(unitRenderer != null){
							if(unitRenderer.bodyRenderer != null){
								// Flip when moving left or right
								if(unitMoveDir == VectorEuler.RIGHT){
									if(unit.transform.localScale.x != -1){
										Vector3 newScale = unit.transform.localScale;
										newScale.x = -1f;
										unit.transform.localScale = newScale;
									}
								} else if(unitMoveDir == VectorEuler.LEFT){
									if(unit.transform.localScale.x != 1){
										Vector3 newScale = unit.transform.localScale;
										newScale.x = 1f;
										unit.transform.localScale = newScale;
									}
								}

								unitRenderer.ResetTweening();
								Vector3 lastLoc = unitRenderer.lastLocalPos;
								Vector3 lastScale = unitRenderer.lastLocalScale;

								float maxDisplacemet = 0.25f;
								float animationDuration = 0.15f;
								// localScale.x is -1 after facing right and 1 after facing left,
								// and the sideways nudge is multiplied by it. Moving right
								// therefore gives lastLoc.x + 0.25 × -1 on the body's local X.
								float flipDivider = unit.transform.localScale.x;
								if(unitMoveDir == VectorEuler.UP){
									unitRenderer.bodyRenderer.transform.DOLocalMoveY(lastLoc.y + maxDisplacemet, animationDuration).OnComplete(()=>{BounceBack(unitRenderer, lastLoc, lastScale);});
									unitRenderer.bodyRenderer.transform.DOScaleY(lastScale.y - maxDisplacemet, animationDuration);
								} else if(unitMoveDir == VectorEuler.DOWN){
									unitRenderer.bodyRenderer.transform.DOLocalMoveY(lastLoc.y - maxDisplacemet, animationDuration).OnComplete(()=>{BounceBack(unitRenderer, lastLoc, lastScale);});
									unitRenderer.bodyRenderer.transform.DOScaleY(lastScale.y - maxDisplacemet, animationDuration);
								} else if(unitMoveDir == VectorEuler.LEFT){
									unitRenderer.bodyRenderer.transform.DOLocalMoveX(lastLoc.x - maxDisplacemet * flipDivider, animationDuration).OnComplete(()=>{BounceBack(unitRenderer, lastLoc, lastScale);});
									unitRenderer.bodyRenderer.transform.DOScaleX(lastScale.x - maxDisplacemet, animationDuration);
								} else if(unitMoveDir == VectorEuler.RIGHT){
									unitRenderer.bodyRenderer.transform.DOLocalMoveX(lastLoc.x + maxDisplacemet * flipDivider, animationDuration).OnComplete(()=>{BounceBack(unitRenderer, lastLoc, lastScale);});
									unitRenderer.bodyRenderer.transform.DOScaleX(lastScale.x - maxDisplacemet, animationDuration);
								}
								unitRenderer.mouthRenderer.sprite = unitRenderer.frownMouthSprite;
							}
						}
						// The queue is cleared after a failed move so the waiting swipes don't
						// replay from the blocked position.
						ClearRecordedSwipe();
					} else {
						// Recorded once per swipe, even when several units move, and it stores the
						// swiped direction rather than a confused unit's reversed one.
						if(!logMovementHistory){
							logMovementHistory = true;
							movementHistory.Add(direction);
							if(gameHelper != null){
								if(!IsShowingHint){
									if(gameHelper.IsShowing){
										gameHelper.Hide();
									}
								} else {
									// With hints {1, 3}, a swipe of 1 moves to index 1 and shows
									// 3, and a swipe of 3 moves past the end and hides the helper.
									// Any other swipe sets IsHintWrongTriggered, after which every
									// move shows helper value 6 until the next start resets it.
									if(direction == hints[curHintIndex] && !IsHintWrongTriggered){
										curHintIndex++;
										if(curHintIndex < hints.Length){
											gameHelper.Show(hints[curHintIndex]);
										} else {
											gameHelper.Hide();
										}
									} else {
										IsHintWrongTriggered = true;
										gameHelper.Show(6);
									}
								}
							}
							if(IsOnlineMode && !IsOnlineLevelPlayed){
								IsOnlineLevelPlayed = true;
							}
						}
					}
				}
			}
		} else {
			// A direction is queued only if it differs from the last swipe direction and fewer
			// than 5 are waiting. For example, swiping up twice while units move queues a single
			// up.
			if(direction != lastSwipeDirection && recordedTouchData.Count  < maxRecordedTouchData){
				lastSwipeDirection = direction;
				recordedTouchData.Add(direction);
			}
		}
	}

	/// <summary>
	/// Returns the body to its stored position and scale over 0.4 s with overshooting eases and
	/// plays the bounce sound. DoneBouncing then sets both exactly and restores the normal mouth.
	/// </summary>
	void BounceBack(BelviriaUnitRenderer unitRenderer, Vector3 originalLocalPos, Vector3 originalLocalScale){
		float animationDuration = 0.4f;
		unitRenderer.bodyRenderer.transform.DOLocalMove(originalLocalPos, animationDuration).SetEase(Ease.OutBack).OnComplete(()=>{DoneBouncing(unitRenderer, originalLocalPos, originalLocalScale);});
		unitRenderer.bodyRenderer.transform.DOScale(originalLocalScale, animationDuration).SetEase(Ease.OutElastic);
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.bounceSfx);
		}
	}

	void DoneBouncing(BelviriaUnitRenderer unitRenderer, Vector3 originalLocalPos, Vector3 originalLocalScale){
		unitRenderer.bodyRenderer.transform.localPosition = originalLocalPos;
		unitRenderer.bodyRenderer.transform.localScale = originalLocalScale;
		unitRenderer.mouthRenderer.sprite = unitRenderer.normalMouthSprite;
	}

	/// <summary>
	/// Replays the oldest queued swipe. The count is checked again after MoveUnit because a failed
	/// move clears the whole queue.
	/// </summary>
	public void CheckNextRecordedSwipe(){
		if(!IsGameRunning){
			return;
		}
		if(recordedTouchData.Count > 0){
			MoveUnit(recordedTouchData[0]);
			if(recordedTouchData.Count > 0){
				recordedTouchData.RemoveAt(0);
			}
		}
	}

	public void ClearRecordedSwipe(){
		recordedTouchData.Clear();
	}

	/// <summary>
	/// Tests whether segments p1–p2 and p3–p4 cross, using alpha and beta as scaled parameters
	/// along each segment. A parameter is inside when its numerator lies between 0 and the shared
	/// denominator, with the comparison flipped when the denominator is negative. A zero
	/// denominator returns false, and no intersection point is computed.
	/// </summary>
	public static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4){
		Vector2 a = p2 - p1;
		Vector2 b = p3 - p4;
		Vector2 c = p1 - p3;

		float alphaNumerator = b.y * c.x - b.x * c.y;
		float alphaDenominator = a.y * b.x - a.x * b.y;
		float betaNumerator  = a.x * c.y - a.y * c.x;
		float betaDenominator  = a.y * b.x - a.x * b.y;

		bool doIntersect = true;

		if (alphaDenominator == 0 || betaDenominator == 0) {
			doIntersect = false;
		} else {

			if (alphaDenominator > 0) {
				if (alphaNumerator < 0 || alphaNumerator > alphaDenominator) {
					doIntersect = false;
				}
			} else if (alphaNumerator > 0 || alphaNumerator < alphaDenominator) {
				doIntersect = false;
			}

			if (doIntersect && betaDenominator > 0) {
				if (betaNumerator < 0 || betaNumerator > betaDenominator) {
					doIntersect = false;
				}
			} else if (betaNumerator > 0 || betaNumerator < betaDenominator) {
				doIntersect = false;
			}
		}

		return doIntersect;
	}

	/// <summary>
	/// Rejects early when the segments' bounding boxes don't overlap, first on x, then on y. On
	/// success it writes p1 + (alpha/denominator)·(p2−p1) into intersection; on false intersection
	/// is left unchanged. Example: p1 (0,0), p2 (2,2), p3 (0,2), p4 (2,0) give alphaNumerator −4
	/// and denominator −8, so intersection is (1,1).
	/// </summary>
	public static bool LineIntersection (Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection){
		float dx12 = p2.x - p1.x;
		float dx34 = p3.x - p4.x;
		float dy12, dy34;
		float denominator, betaNumerator, dy13, minx, maxx, dx13, miny, maxy;
		
		//  X bound box test
		if(dx12 < 0){
			minx = p2.x;
			maxx = p1.x;
		} else {
			maxx = p2.x;
			minx = p1.x;
		}
		if(dx34 > 0){
			if(maxx < p4.x || p3.x < minx)
				return false;
		} else { 
			if(maxx < p3.x || p4.x < minx)
				return false;
		}
		dy12 = p2.y - p1.y;
		dy34 = p3.y - p4.y;
		if(dy12 < 0){ 
			miny = p2.y;
			maxy = p1.y;
		} else {
			maxy = p2.y;
			miny = p1.y;
		}
		if (dy34 > 0){ 
			if(maxy < p4.y || p3.y < miny)
				return false;
		} else {
			if(maxy < p3.y || p4.y < miny)
				return false;
		}
		//Get the denominators and take the cross product
		dx13 = p1.x - p3.x;
		dy13 = p1.y - p3.y;
		float alphaNumerator = dy34 * dx13 - dx34 * dy13;
		denominator = dy12 * dx34 - dx12 * dy34;//get the cross product of vectors
		
		if(denominator > 0){
			if(alphaNumerator < 0 || alphaNumerator > denominator){
				return false;
			}
		} else {
			if(alphaNumerator > 0 || alphaNumerator < denominator){
				return false;
			}
		}
		betaNumerator = dx12 * dy13 - dy12 * dx13;
		if(denominator > 0){ 
			if(betaNumerator < 0 || betaNumerator > denominator) {
				return false;
			}
		} else {
			if(betaNumerator > 0 || betaNumerator < (denominator)){
				return false;
			}
		}
		//points intersect so we compute the intersection point between them
		if(denominator == 0){
			return false;
		}
		float numerator = alphaNumerator * dx12;
		intersection.x = p1.x + numerator / denominator;
		numerator = alphaNumerator * dy12;
		intersection.y = p1.y + numerator / denominator;
		return true;
	}

	/// <summary>
	/// True if any touch slot holds the given action ID.
	/// </summary>
	bool IsTouchActionAlreadyExist(int actionID){
		for(int i = 0; i < MAX_TOUCH; i++){
			if(touchData[i].touchID == actionID){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Drops any swipe in progress, so a touch that began before a HUD button press can't fire a
	/// move afterward.
	/// </summary>
	void ResetMovemement(){
		for(int i = 0; i < MAX_TOUCH; i++){
			touchData[i].stanbyOnBegin = false;
			touchData[i].IsSwiping = false;
		}
	}

	/// <summary>
	/// Reads touches on each running frame, and skips input while finger 0 is over UI. Only touches
	/// whose index and finger ID are below MAX_TOUCH are used. Velocity is the per-frame delta, and
	/// its size is |dx| + |dy|. With a threshold of 5, a delta of (3,1) sums to 4 and waits, while
	/// a later (4,2) sums to 6 and closes the swipe.
	/// </summary>
	void UpdateMovement(){
		int fingerID = 0;
		if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(fingerID))
			return;

		// 	Normal Touch
		int touchCount = Input.touchCount;
		if(touchCount > 0){

			for(int touchIndex = 0; touchIndex < touchCount; touchIndex++){
				if(touchIndex < MAX_TOUCH){
					Touch touch =  Input.GetTouch(touchIndex);
					int fingerId = touch.fingerId;
					if(touch.fingerId < MAX_TOUCH){
						touchData[touch.fingerId].curTouchPos = touch.position;

						if(touch.phase == TouchPhase.Began){
							InitializeMovement(touch.fingerId);
						}
						if(touch.phase == TouchPhase.Moved){
							touchData[fingerId].stanbyOnBegin = false;
						}
						if(touchData[fingerId].IsSwiping){
							touchData[fingerId].swipeVelocity = touch.position - touchData[fingerId].lastPosition;
							touchData[fingerId].lastPosition = touch.position;
							float dirX = touchData[fingerId].swipeVelocity.x;
							float dirY = touchData[fingerId].swipeVelocity.y;
							float angleValueX = (dirX > 0) ? dirX : -dirX;
							float angleValueY = (dirY > 0) ? dirY : -dirY;
							float velocity = angleValueX + angleValueY;
							if(velocity >= swipeThreshold){
								float radians = Mathf.Atan2(dirY, dirX);
								StopMovement(touch.fingerId, radians);
							}
						}
					}
				}
			}
		}
	}

#region Online Stuff
	/// <summary>
	/// Refills the health items, shows skip and clears the played flag; runs for each new online
	/// level.
	/// </summary>
	public void ResetOnlineInfo(){
		healthMgr.ResetAllHealthItems();
		EnableSkip();
		IsOnlineLevelPlayed = false;
	}

	public void EnableSkip(){
		skipBtn.gameObject.SetActive(true);
	}

	public void DisableSkip(){
		skipBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// After the player has moved, this asks to give up and reports a failure. Before that, it goes
	/// straight to a new level. Escape stays blocked until the next HUD animation.
	/// </summary>
	public void OnSkipTriggered(){
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
		if(IsOnlineLevelPlayed){
			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME,
				string.Empty,
				"Give Up?",
				buttonType: BelviriaDialogController.Submit.OK_Cancel, leftButtonCallback: OnlineGiveUp,
				leftButtonLabel: "Ok", rightButtonLabel: "Cancel");
		} else {
			NextOnlineLevel();
		}
		pauseESCBackBtn = true;
	}

	public void OnLikeCurrentLevel(){
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
	}

	public void OnLikeCurrentLevelComplete(){
		if(BelviriaResource.instance != null){
			BelviriaResource.instance.PlaySelectSFX();
		}
	}

	/// <summary>
	/// Clears the hint, reports a failure with 0 health, then loads the next level.
	/// </summary>
	private void OnlineGiveUp(){
		StoppingHint();
		BelviriaMysqlConnector.core.OnOnlineLevelFinish += OnOnlineLevelFinish;
		BelviriaMysqlConnector.core.FinishOnlineLevel(currentOnlineLevelID, false, 0);
		NextOnlineLevel();
	}

	/// <summary>
	/// Clearing IsOnlineRetryTriggered makes the StartGame that follows the restart fetch a fresh
	/// level rather than rebuild the cached one.
	/// </summary>
	private void NextOnlineLevel(){
		IsOnlineLevelPlayed = false;
		IsOnlineRetryTriggered = false;
		RestartLevel();
	}

	public int GetOnlineCurHealth(){
		return healthMgr.curHealth;
	}

	public void ShowOnlineCantRetryDialog(){
	}

	public void ShowOnlineLikeDialog(){
	}
#endregion
}

/*
 * Runs the main menu screen. It shows and hides the menu camera and panel, plays DOTween intro and
 * outro animations for the title art and side buttons, and sends each button press to a submenu, a
 * dialog or an online service. Start calls Activate, which either takes the player straight back
 * to level selection after an offline game or replays the intro; the intro's last button tween
 * starts the daily reward check. Online features first check the Google Play Games connection
 * state, and when not connected they offer a dialog whose confirm callback shows a loading dialog,
 * subscribes a one-shot handler to the service center's connected event and connects. Update turns
 * Escape into a back button across dialogs, popups, the shared menu stack and the platform editor,
 * and each frame sets the sign-in, saved games and quests buttons to match the connection state.
 */
using DG.Tweening;

public class MainMenu : BelviriaMonoBehaviour{
	/// <summary>
	/// Static handle assigned in Awake; if several instances wake, the last one wins, and it is
	/// null until then.
	/// </summary>
	public static MainMenu core;
	
	public UnityEngine.Camera mainMenuCamera;
	
	public UnityEngine.Transform mainPanel;
	
	[UnityEngine.HeaderAttribute("Controller")]
	public BelviriaGameMgr gameManager;
	
	public BelviriaPlatformEditor platformEditor;	
	
	[UnityEngine.HeaderAttribute("Menu")]
	public BelviriaMenuShop shopMenu;
	public BelviriaMenuIA iaMenu;
	public BelviriaMenuCredits creditMenu;
	public BelviriaMenuChapter chapterMenu;	
	public BelviriaMenuLevelSelection levelSelectionMenu;
	public BelviriaBuyChapterDialog buyChapterDialog;	
	public BelviriaMenuFriend menuFriend;
	public BelviriaSubOptions subObtions;
	public BelviriaMenuBuildLevel buildLevelMenu;
	
	public BelviriaSavedGamesDialog savedGamesDialog;
	public BelviriaGameDailyRewards dailyRewards;
	
	[UnityEngine.HeaderAttribute("Buttons")]
	public UnityEngine.RectTransform[] buttons;
	public UnityEngine.RectTransform topPanelTransform;
	
	public UnityEngine.Sprite googlePlayON;
	public UnityEngine.Sprite googlePlayOFF;
	
	/// <summary>
	/// Start only sets the first state of these three buttons; Update rewrites their visibility
	/// every frame from the connection state.
	/// </summary>
	public UnityEngine.UI.Button googlePlayBtn;
	public UnityEngine.UI.Button googleQuestBtn;
	public UnityEngine.UI.Button gameSavesBtn;
	
	[UnityEngine.HeaderAttribute("Game Title")]
	public UnityEngine.UI.Image floatingIsland;
	public UnityEngine.UI.Image bunny;
	public UnityEngine.UI.Image carrot;
	public UnityEngine.UI.Image cuteText;
	public UnityEngine.UI.Image munchText;
	public UnityEngine.UI.Image seagull1;
	public UnityEngine.UI.Image seagull2;
	
	public UnityEngine.RectTransform friendTransform;
	
	public UnityEngine.UI.Text versionText;
	
	void Awake()
	{
		// Assigned in Awake rather than Start so the handle is set before Start methods run on
		// objects active at scene load.
		core = this;
	}	
	
	void Start()
	{
		// Without loaded user data the menu keeps its scene defaults: no version label, no submenu
		// setup and no Activate.
		if(BelviriaUserData.core==null){
			return;
		}
		
		// Starts in the signed-out layout; if already connected, the first Update swaps it.
		gameSavesBtn.gameObject.SetActive(false);
		googleQuestBtn.gameObject.SetActive(false);
		googlePlayBtn.gameObject.SetActive(true);
		
		versionText.text = "V " + BelviriaGameData.GAME_VERSION_CODE;
		
		subObtions.InitMenus();
		
		Activate();
	}
	
	void CheckDailyReward()
	{
		dailyRewards.CheckDailyRewards();
	}
	
	/// <summary>
	/// Shows the camera and this object, then picks a path from the static fromGameplay flag and
	/// the game manager's online mode. The two paths are a direct return to level selection and the
	/// intro animation.
	/// </summary>
	public void Activate(){
  		mainMenuCamera.gameObject.SetActive(true);				
		this.gameObject.SetActive(true);
		
		if(BelviriaGameData.fromGameplay){	
			// After an offline game, the main panel and chapter menu go straight into the shared
			// static lists instead of through chapterMenu.Activate. Chapter data is refreshed and
			// level selection opens from the chapter menu, so no intro plays on this path.
			if( !gameManager.IsOnlineMode ){	
				BelviriaMenu.lastDeactivateGO.Add(mainPanel.gameObject);
				BelviriaMenu.activeMenus.Add(chapterMenu);
				chapterMenu.UpdateChapterData();	
				levelSelectionMenu.Activate(chapterMenu.gameObject);
			} else {
				// Deactivate hid the main panel when the game started, so the online return has to
				// show it again before animating.
				InitAnimation();
				mainPanel.gameObject.SetActive(true);
				Animate();
			}	
			// Cleared after use so the next Activate plays the intro; Update, OnPlusCoinTriggered
			// and OnShopTriggered also read this flag.
			BelviriaGameData.fromGameplay = false;
		} else {
			InitAnimation();
			Animate();
		}
		
		if( BelviriaResource.instance != null ) {
			BelviriaResource.instance.PlayBGM( BelviriaResource.instance.mainMenuBGM );
		}
		
		// Lets Update's menu branch handle Escape again; while this flag is set that branch is
		// skipped.
		BelviriaMenu.freezeEscapeBtn = false;
		
		BelviriaServiceAnalytics.core.SendView( "Scene_MainMenu" );
	}
	
	/// <summary>
	/// Reverse of Activate, used by OnStartGame. The main panel is hidden explicitly as well, which
	/// is why Activate's online-return path re-shows it.
	/// </summary>
	public void Deactivate(){
		mainMenuCamera.gameObject.SetActive(false);			
		this.gameObject.SetActive(false);
		
		mainPanel.gameObject.SetActive(false);
	}
	
	void FadeOutSPTransition() {
		BelviriaSPTransition.core.FadeOut( Animate );
	}
	
	public void OnStartGame(){
		// The menu is turned off before the game manager is activated, then the game music
		// replaces the menu music.
		Deactivate();

        gameManager.Activate();
        
		if( BelviriaResource.instance != null ) {
			BelviriaResource.instance.PlaySelectSFX();
	        BelviriaResource.instance.FadeOutBGM( 0.5f , 0.5f );
	        BelviriaResource.instance.PlayGameBGM( BelviriaResource.instance.gameBGM01 );
		}
	}
	
	void ChangeToGamePlay() {
		UnityEngine.Application.LoadLevel( "GamePlay" );
	}
	
	public void OnCreditTriggered(){
		// When the sub-options menu is open, this press only closes it and skips the select sound;
		// either way the credits still open.
		if( subObtions.IsShowing ) {
			subObtions.HideMenus();
		} else {
			if( BelviriaResource.instance != null ) {
	            BelviriaResource.instance.PlaySelectSFX();
	        }
		}
		
		creditMenu.Activate( mainPanel.gameObject );
	}
	
	public void OnQuit() {
		if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        // Only OK carries a callback (ExecuteQuit); Cancel passes null.
        BelviriaDialogController.core.AddDialog( DIALOG_TYPE.INGAME , "Confirmation" , "Are you sure you want to exit?" , BelviriaDialogController.Submit.OK_Cancel , ExecuteQuit , null , "Ok" , "Cancel" );
    }

    void ExecuteQuit() {
        UnityEngine.Application.Quit();
    }
	
	public void SelectStage(BelviriaMapStageBtn map,string id){
	}	
	
	/// <summary>
	/// Puts every animated element at the start position Animate tweens from: top panel raised to y
	/// 570, bunny at (152, 45), carrot at y 65 and buttons at x 575. Without this call the tweens
	/// would start from wherever the elements currently are.
	/// </summary>
	public void InitAnimation() {
		topPanelTransform.anchoredPosition = new UnityEngine.Vector2( 0 , 570 );
		
		bunny.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector2( 152 , 45 );
		
		carrot.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector2( 27.6f , 65 );
		
		BelviriaMenuBottom.core.InitAnimation( true , false , true );
		
		// Only x is changed, so each button keeps its own y in the column.
		for( int i=0,sz=buttons.Length ; i<sz ; i++ ) {
			UnityEngine.Vector2 curr = buttons[i].anchoredPosition;
			
			curr.x = 575;
			
			buttons[i].anchoredPosition = curr;
		}
	}
	
	public void Animate(){
		// While the platform editor is open the whole intro is skipped, and so is the daily reward
		// check tied to it.
		if( platformEditor.gameObject.activeSelf ) {
			return;
		}
		
		BelviriaMenuBottom.core.AnimateIn( true , false , true );
		
		topPanelTransform.DOAnchorPosY( 0 , 0.5f , false ).SetEase( Ease.OutBack );
		// Bunny moves from (152, 45) to (200, 100) over 0.4 s, starting after 0.8 s.
		bunny.GetComponent<UnityEngine.RectTransform>().DOAnchorPos( new UnityEngine.Vector2( 200 , 100 ) , 0.4f , false ).SetDelay(.8f);
		// Carrot drops from y 65 to -65.4 over 0.5 s with a bounce, after a 0.3 s delay.
		carrot.GetComponent<UnityEngine.RectTransform>().DOAnchorPosY( -65.4f , 0.5f , false ).SetDelay( 0.3f ).SetEase( Ease.OutBounce );
		
		// With four buttons the delays are 0, 0.1, 0.2 and 0.3 s, so the last one finishes at 0.8
		// s and its OnComplete runs CheckDailyReward. An empty array starts no button tweens, so
		// that check never runs.
		for( int i=0,sz=buttons.Length ; i<sz ; i++ ) {
			if( i < sz - 1 ) {
				buttons[i].DOAnchorPosX( 0 , 0.5f , false ).SetDelay( i * 0.1f ).SetEase( Ease.OutBack );
			} else {
				buttons[i].DOAnchorPosX( 0 , 0.5f , false ).SetDelay( i * 0.1f ).SetEase( Ease.OutBack ).OnComplete( CheckDailyReward );
			}
		}
	}
	
	/// <summary>
	/// Faster 0.3 s exit: the top panel rises back to 570 and the buttons leave to the opposite
	/// side at -575. Nothing is deactivated, and the bunny and carrot stay where they are.
	/// </summary>
	public void AnimateOut() {
		BelviriaMenuBottom.core.AnimateOut( true , false , true );
		
		topPanelTransform.DOAnchorPosY( 570 , 0.3f , false );
		
		for( int i=0,sz=buttons.Length ; i<sz ; i++ ) {
			buttons[i].DOAnchorPosX( -575 , 0.3f , false );
		}
	}
	
	public void OnPlayButtonTriggered(){
		if( subObtions.IsShowing ) {
			subObtions.HideMenus();
		} else {
			if( BelviriaResource.instance != null ) {
	            BelviriaResource.instance.PlaySelectSFX();
	        }
		}
		
		// The outro tweens run while the chapter menu activates in the same frame; nothing waits
		// for them to finish.
		AnimateOut();
		
		chapterMenu.Activate( mainPanel.gameObject );
	}
	
	public void OnBuildLevelTriggered() {
        if( subObtions.IsShowing ) {
            subObtions.HideMenus();
        } else {
            if( BelviriaResource.instance != null ) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }
		
		// Any state other than STATE_CONNECTED, including one still in progress, counts as
		// disconnected.
		bool connected = false;
	        if( GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED ) {
	            connected = true;
			} else {
				connected = false;
			}
		
		if( connected ) {
            ExecuteOpenBuildLevel();
        } else {
            BelviriaDialogController.core.AddDialog( DIALOG_TYPE.INGAME , string.Empty , "You have to be connected to the Google Play Games to Build Levels.\n\nConnect?" , BelviriaDialogController.Submit.OK_Cancel , ConnectAndOpenBuildLevel , null , "Connect" , "Cancel" );
        }
    }
	
	/// <summary>
	/// The loading dialog has no buttons. The handler is subscribed before Connect so that an event
	/// raised during the Connect call still reaches it; the service center is then asked to clear
	/// connecting dialogs with 10f.
	/// </summary>
	void ConnectAndOpenBuildLevel() {
        BelviriaDialogController.core.AddDialog( DIALOG_TYPE.LOADING , string.Empty , "Connecting.." , BelviriaDialogController.Submit.NONE , null , null , "Ok" , "Cancel" );
        BelviriaServiceCenter.core.OnServiceConnected += OnServiceConnectedBuildLevel;
        BelviriaServiceCenter.core.Connect();
        
        BelviriaServiceCenter.core.ForceRemoveAllConnectingDialog( 10f );
    }
    
    void ExecuteOpenBuildLevel() {
        buildLevelMenu.Activate( mainPanel.gameObject );
    }
    
    /// <summary>
    /// Unsubscribes itself so one confirm press opens the build menu only once, after the loading
    /// dialog has been removed.
    /// </summary>
    void OnServiceConnectedBuildLevel() {
        BelviriaDialogController.core.RemoveAllDialog();
        BelviriaServiceCenter.core.OnServiceConnected -= OnServiceConnectedBuildLevel;
        
        ExecuteOpenBuildLevel();
        
        if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
	
	public void OnTimeAttackTriggered() {
		if( subObtions.IsShowing ) {
            subObtions.HideMenus();
        } else {
            if( BelviriaResource.instance != null ) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }
		
		bool connected = false;
	        if( GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED ) {
	            connected = true;
			} else {
				connected = false;
			}
		
		if( connected ) {
            ExecutePlayOnlineLevel();
        } else {
            BelviriaDialogController.core.AddDialog( DIALOG_TYPE.INGAME , string.Empty , "You have to be connected to the Google Play Games to Play Online Level.\n\nConnect and Play?" , BelviriaDialogController.Submit.OK_Cancel , ConnectAndPlayOnlineLevel , null , "Connect" , "Cancel" );
        }
	}
	
	/// <summary>
	/// Same connect sequence as ConnectAndOpenBuildLevel, with the online-level handler.
	/// </summary>
	void ConnectAndPlayOnlineLevel() {
        BelviriaDialogController.core.AddDialog( DIALOG_TYPE.LOADING , string.Empty , "Connecting.." , BelviriaDialogController.Submit.NONE , null , null , "Ok" , "Cancel" );
        BelviriaServiceCenter.core.OnServiceConnected += OnServiceConnectedPlayOnlineLevel;
        BelviriaServiceCenter.core.Connect();
        
        BelviriaServiceCenter.core.ForceRemoveAllConnectingDialog( 10f );
    }
    
    /// <summary>
    /// Empties the shared menu stack and sends the bottom bar out with its second flag true, unlike
    /// the other calls here. Online mode is set before OnStartGame so the game manager activates in
    /// it, and Activate later reads it to pick the online return path.
    /// </summary>
    void ExecutePlayOnlineLevel() {
		BelviriaMenu.activeMenus.Clear();
		BelviriaMenuBottom.core.AnimateOut( true , true , true );
        gameManager.SetOnlineMode( true );
		OnStartGame();
    }
    
    /// <summary>
    /// Unsubscribes itself so the online level starts only once per confirm press.
    /// </summary>
    void OnServiceConnectedPlayOnlineLevel() {
        BelviriaDialogController.core.RemoveAllDialog();
        BelviriaServiceCenter.core.OnServiceConnected -= OnServiceConnectedPlayOnlineLevel;
        
        ExecutePlayOnlineLevel();
        
        if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
	
	public void OnPlusCoinTriggered(){
        if( subObtions.IsShowing ) {
            subObtions.HideMenus();
        } else {
            if( BelviriaResource.instance != null ) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }
        
        // The in-app purchase menu opens over the first visible screen in this order: shop,
        // chapter, level selection, chest reward window. If the game-over screen is hidden it gets
        // null and true. Otherwise it uses the game-over effect object when coming from gameplay,
        // else the main panel.
        if( shopMenu.gameObject.activeSelf ) {
            iaMenu.Activate( shopMenu.gameObject , false );
        } else if( chapterMenu.gameObject.activeSelf ) {
            iaMenu.Activate( chapterMenu.gameObject , false );
        } else if( levelSelectionMenu.gameObject.activeSelf ) {
            iaMenu.Activate( levelSelectionMenu.gameObject , false );
        } else if( gameManager.chestRewardWindow.gameObject.activeSelf ) {
            iaMenu.Activate( gameManager.chestRewardWindow.gameObject , false );
        } else if( !gameManager.gameOver.gameObject.activeSelf ) {
            iaMenu.Activate( null , true );
        } else {
            if( BelviriaGameData.fromGameplay ) {
                iaMenu.Activate( BelviriaGameMgr.core.gameOver.lightFx , false );
            } else {
                iaMenu.Activate( mainPanel.gameObject , false );
            } 
        }
	}
	
	public void OnShopTriggered(){
        if( subObtions.IsShowing ) {
            subObtions.HideMenus();
        } else {
            if( BelviriaResource.instance != null ) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }
        
        // Opened from a game-over screen, the shop is given the game-over effect object in place
        // of the main panel.
        if( ! BelviriaGameData.fromGameplay ) {
            shopMenu.Activate( mainPanel.gameObject );
        } else {
            shopMenu.Activate( BelviriaGameMgr.core.gameOver.lightFx );
        }
	}
	
	/// <summary>
	/// Unlike the Play-style buttons there is no sub-options check. The select sound and the
	/// analytics log happen on both paths, even when only the connect prompt was shown.
	/// </summary>
	public void OnLeaderboardTriggered() {
		bool connected = false;
            if( GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED ) {
                connected = true;
			} else {
				connected = false;
			}
		
		if( connected ) {
			BelviriaServiceCenter.core.ShowLeaderBoard();
        } else {
            BelviriaDialogController.core.AddDialog( DIALOG_TYPE.INGAME , string.Empty , "You have to be connected to the Google Play Games to open Leaderboards.\n\nConnect?" , BelviriaDialogController.Submit.OK_Cancel , ConnectAndOpenLeaderboard , null , "Connect" , "Cancel" );
        }
        
        if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        
        BelviriaServiceAnalytics.core.Log( "Open_Leaderboard" , "-" );
	}
	
	public void OnAchievementTriggered() {
		bool connected = false;
            if( GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED ) {
                connected = true;
			} else {
				connected = false;
			}
		
		if( connected ) {
			BelviriaServiceCenter.core.ShowAchievement();
        } else {
            BelviriaDialogController.core.AddDialog( DIALOG_TYPE.INGAME , string.Empty , "You have to be connected to the Google Play Games to open your Achievements.\n\nConnect?" , BelviriaDialogController.Submit.OK_Cancel , ConnectAndOpenAchievement , null , "Connect" , "Cancel" );
        }
        
        if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        
        BelviriaServiceAnalytics.core.Log( "Open_Achievement" , "-" );
	}
	
	/// <summary>
	/// Same connect sequence as the others; the handler it subscribes submits scores before the
	/// leaderboard is shown.
	/// </summary>
	void ConnectAndOpenLeaderboard() {
        BelviriaDialogController.core.AddDialog( DIALOG_TYPE.LOADING , string.Empty , "Connecting.." , BelviriaDialogController.Submit.NONE , null , null , "Ok" , "Cancel" );
        BelviriaServiceCenter.core.OnServiceConnected += ServiceConnectedLeaderboard;
        BelviriaServiceCenter.core.Connect();
        
        BelviriaServiceCenter.core.ForceRemoveAllConnectingDialog( 10f );
    }
	
	void ConnectAndOpenAchievement() {
        BelviriaDialogController.core.AddDialog( DIALOG_TYPE.LOADING , string.Empty , "Connecting.." , BelviriaDialogController.Submit.NONE , null , null , "Ok" , "Cancel" );
        BelviriaServiceCenter.core.OnServiceConnected += ServiceConnectedAchievement;
        BelviriaServiceCenter.core.Connect();
        
        BelviriaServiceCenter.core.ForceRemoveAllConnectingDialog( 10f );
    }
	
	/// <summary>
	/// The "Connecting" dialog is replaced by "Retrieving data". The three scores are submitted
	/// with one subscription, and the leaderboard is opened from OnSubmitScoreFinish rather than
	/// here.
	/// </summary>
	void ServiceConnectedLeaderboard() {
        BelviriaDialogController.core.RemoveAllDialog();
        BelviriaDialogController.core.AddDialog( DIALOG_TYPE.LOADING , string.Empty , "Retrieving data.." , BelviriaDialogController.Submit.NONE , null , null , "Ok" , "Cancel" );
        BelviriaServiceCenter.core.OnServiceConnected -= ServiceConnectedLeaderboard;
        
        BelviriaSavePlayer selectedPlayer = BelviriaUserData.GetSelectedPlayerData();
        
        BelviriaServiceCenter.core.OnSubmitScoreFinish += OnSubmitScoreFinish;
        
        BelviriaServiceCenter.core.SubmitScore( selectedPlayer.totalCompletedChapterLevel , "ADVENTURE_LEADERBOARD_ID_PLACEHOLDER" ); 
        BelviriaServiceCenter.core.SubmitScore( selectedPlayer.totalCompletedCreationLevel , "CREATIVE_LEADERBOARD_ID_PLACEHOLDER" ); 
        BelviriaServiceCenter.core.SubmitScore( selectedPlayer.GetTotalOwnedCharacter() , "CHARACTER_LEADERBOARD_ID_PLACEHOLDER" );
        
        if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
	
	/// <summary>
	/// The result is ignored, so the leaderboard opens whether or not the submit succeeded. The
	/// handler unsubscribes on its first call, so finish events for the other two submits no longer
	/// reach it.
	/// </summary>
	void OnSubmitScoreFinish( GooglePlayResult res ) {
		BelviriaDialogController.core.RemoveAllDialog();
        BelviriaServiceCenter.core.OnSubmitScoreFinish -= OnSubmitScoreFinish;
        BelviriaServiceCenter.core.ShowLeaderBoard();
		
		if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
	}
	
	/// <summary>
	/// Achievements need no submit step, so they open as soon as the service connects.
	/// </summary>
	void ServiceConnectedAchievement() {
        BelviriaDialogController.core.RemoveAllDialog();
        BelviriaServiceCenter.core.OnServiceConnected -= ServiceConnectedAchievement;

        BelviriaServiceCenter.core.ShowAchievement();
        
        if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
	
	public void OnShareBtnTriggered() {
        if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
		
		// Set before the share call leaves the app; OnApplicationPause reads it on return to show
		// the thank-you dialog.
		BelviriaGameData.shareButtonTriggered = true;
		BelviriaServiceSocialNetwork.core.ShareFB();
        
		BelviriaServiceAnalytics.core.Log( "OnClick_Share_Facebook" , "-" );
	}
	
	public void OnShareTwitterBtnTriggered() {
		if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
		
        BelviriaGameData.shareButtonTriggered = true;
        BelviriaServiceSocialNetwork.core.ShareTwitter();
        
        BelviriaServiceAnalytics.core.Log( "OnClick_Share_Twitter" , "-" );
	}
	
	public void OnServiceCenterButtonTriggered() {
		if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
		
        BelviriaServiceAnalytics.core.Log( "OnClick_ServiceCenter" , "-" );
	}
	
	/// <summary>
	/// Unity passes false when the app resumes. The flag is cleared before the dialog, so each
	/// share gives exactly one thank-you.
	/// </summary>
	void OnApplicationPause( bool cond ) {
        if( cond == false && BelviriaGameData.shareButtonTriggered ) {
            BelviriaGameData.shareButtonTriggered = false;
            BelviriaDialogController.core.AddDialog( DIALOG_TYPE.NOTIF , string.Empty , "Thank you for Sharing !! " , BelviriaDialogController.Submit.OK , null , null , "Ok" , "Cancel" );
            
            if( BelviriaResource.instance != null ) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }
    }
	
	public void OnWatchAdsTriggered() {
		if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        
        BelviriaServiceVideoAds.core.PlayVideo( true , WatchAdsComplete , string.Empty );
        BelviriaServiceAnalytics.core.Log( "OnClick_WatchVideoAds" , "-" );
	}
	
	public void OnFriendButtonTriggered() {
		if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        
        menuFriend.Activate();
        BelviriaServiceAnalytics.core.Log( "OnClick_FriendButton" , "-" );
	}
	
	/// <summary>
	/// The coin argument is ignored. The fixed WATCH_ADS_COIN_BONUS is added and saved before the
	/// displays refresh, and the dialog shows the same constant.
	/// </summary>
	void WatchAdsComplete( int coin ) {
        BelviriaSavePlayer selectedPlayer = BelviriaUserData.GetSelectedPlayerData();
        selectedPlayer.coins += BelviriaGameData.WATCH_ADS_COIN_BONUS;
        selectedPlayer.SavePlayerData();
        
        RefreshAllCoinInfo();
        
        BelviriaDialogController.core.AddDialog( DIALOG_TYPE.NOTIF , string.Empty , "Thank you for watching\nYou have rewarded "+BelviriaGameData.WATCH_ADS_COIN_BONUS+" coins" , BelviriaDialogController.Submit.OK , null , null , "Ok" , "Cancel" );
		
		if( BelviriaResource.instance != null ) {
			BelviriaResource.instance.PlaySE( BelviriaResource.instance.getCoinSfx );
		}
		
		BelviriaServiceAnalytics.core.Log( "WatchVideoAds_Complete" , "-" );
	}
	
	/// <summary>
	/// Updates the coin display on every menu held here and on the game manager; call it after any
	/// balance change.
	/// </summary>
	public void RefreshAllCoinInfo() {
		shopMenu.RefreshCoinInfo();
        iaMenu.RefreshCoinInfo();
        chapterMenu.RefreshCoinInfo();
        levelSelectionMenu.RefreshCoinInfo();
        gameManager.RefreshCoinInfo();
	}
	
	void Update() {
		// Escape is handled only when not returning from gameplay and once a dialog controller
		// exists; GetKeyUp fires once, on release.
		if( ! BelviriaGameData.fromGameplay && BelviriaDialogController.core != null && UnityEngine.Input.GetKeyUp( UnityEngine.KeyCode.Escape ) ) {
			// With no dialog open, Escape closes the topmost item in a fixed order: buy-chapter
			// dialog, friend menu, saved games, daily reward confirm (checked before the rewards
			// panel behind it), daily rewards, then the last menu on the shared stack. If none of
			// these is open, an exit prompt is shown.
			if( BelviriaDialogController.core.GetDialogLength() == 0 ) {
                bool playEscSfx = false;
                
				// A frozen Escape skips this branch; while the editor is active the editor branch
				// below runs instead, and if the flag is set with no editor, Escape does nothing.
				if( ! BelviriaMenu.freezeEscapeBtn && ! platformEditor.IsActive ) {
					if( buyChapterDialog.gameObject.activeSelf ) {
						buyChapterDialog.Deactivate();
					} else if( menuFriend.gameObject.activeSelf ) {
						menuFriend.Deactivate();
					} else if( savedGamesDialog.gameObject.activeSelf ) {
						savedGamesDialog.Deactivate();
					} else if( dailyRewards.dailyRewardConfirmDialog.gameObject.activeSelf ) {
						dailyRewards.dailyRewardConfirmDialog.Deactivate();
					} else if( dailyRewards.gameObject.activeSelf ) {
						dailyRewards.Deactivate();
					} else if( BelviriaMenu.activeMenus.Count > 0 ) {
						BelviriaMenu activeMenu = BelviriaMenu.activeMenus[ BelviriaMenu.activeMenus.Count - 1 ];
						activeMenu.Deactivate();
					} else {
                        playEscSfx = true;
                        // A notification is started with the exit prompt; CancelExitGame stops it
                        // if the player stays.
                        BelviriaServiceNotification.core.ActivateNotif();
                        BelviriaDialogController.core.AddDialog( DIALOG_TYPE.INGAME , string.Empty , "Exit Game ?" , BelviriaDialogController.Submit.OK_Cancel , ExitGame , CancelExitGame  , "Ok", "Cancel" );
                    }
				} else if( platformEditor.IsActive ) {
					// In edit mode without the submit panel, Escape closes the editor; in play
					// mode it stops play or, with the submit panel open, cancels the submit. Edit
					// mode with the submit panel open does nothing.
					if( ! platformEditor.IsPlayingMode && ! platformEditor.submitPanel.gameObject.activeSelf ) {
						platformEditor.Deactivate();
					} else if( platformEditor.IsPlayingMode && ! platformEditor.submitPanel.gameObject.activeSelf ) {
						platformEditor.OnStopTriggered();
					} else if( platformEditor.IsPlayingMode && platformEditor.submitPanel.gameObject.activeSelf ) {
						platformEditor.submitPanel.OnCancelSubmitTriggered();
					}
				}
				
                // Only the exit-prompt path plays the sound here.
                if( playEscSfx && BelviriaResource.instance != null ) {
                    BelviriaResource.instance.PlaySelectSFX();
                }
			} else {
				// With a dialog open, Escape goes to the current dialog: INGAME runs its right
				// callback, NOTIF its left, and any other type such as LOADING ignores it.
				BelviriaDialog activeDialog = BelviriaDialogController.core.GetCurrentActiveDialog();
				if( activeDialog != null ) {
					if( activeDialog.dialogType == DIALOG_TYPE.INGAME ) {
						activeDialog.CallRightCallback();
					} else if( activeDialog.dialogType == DIALOG_TYPE.NOTIF ) {
						activeDialog.CallLeftCallback();
					}
				}
			}
		}
        
        // Polled every frame; the activeSelf checks avoid calling SetActive again when nothing
        // changed.
        if( GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED ) {
            if( googlePlayBtn.gameObject.activeSelf ) {
                googlePlayBtn.gameObject.SetActive( false );
            }
            
            if( ! gameSavesBtn.gameObject.activeSelf ) {
                gameSavesBtn.gameObject.SetActive( true );
            }
			
			if( ! googleQuestBtn.gameObject.activeSelf ) {
                googleQuestBtn.gameObject.SetActive( true );
            }
        } else {
            if( ! googlePlayBtn.gameObject.activeSelf ) {
                googlePlayBtn.gameObject.SetActive( true );
            }
            
            if( gameSavesBtn.gameObject.activeSelf ) {
                gameSavesBtn.gameObject.SetActive( false );
            }
			
			if( googleQuestBtn.gameObject.activeSelf ) {
                googleQuestBtn.gameObject.SetActive( false );
            }
		}	
    }
	
	public void OpenFacebookPage() {
	    if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        
		// Opens the page with the platform's default handler for the link.
		UnityEngine.Application.OpenURL( "https://www.facebook.com/examplegamepage" );
    }
    
    /// <summary>
    /// No event is subscribed here; once the state reaches connected, Update swaps the buttons.
    /// </summary>
    public void OnConnectPlayService() {
	    BelviriaServiceCenter.core.Connect();
	    
	    if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
    
    void ExitGame() {
	    UnityEngine.Application.Quit();
    }
    
    /// <summary>
    /// Paired with the ActivateNotif call made when Update shows the exit prompt.
    /// </summary>
    void CancelExitGame() {
        BelviriaServiceNotification.core.DeactivateNotif();
    }
    
    public void OnSavedGameTriggered() {
	    if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        savedGamesDialog.Activate();
    }
    
    public void OnQuestTriggered() {
	    if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
		BelviriaServiceQuestsAndEvents.core.ShowAllQuests();
    }
    
    public void OnGiftTriggered() {
	    if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
    
    public void OnMultiplayerTriggered() {
	    if( BelviriaResource.instance != null ) {
            BelviriaResource.instance.PlaySelectSFX();
        }
		
		// Queues two notification dialogs one after the other.
		BelviriaDialogController.core.AddDialog( DIALOG_TYPE.NOTIF , string.Empty , "A1!" , BelviriaDialogController.Submit.OK , null , null , "Ok" , "Cancel" );
		BelviriaDialogController.core.AddDialog( DIALOG_TYPE.NOTIF , string.Empty , "A2!" , BelviriaDialogController.Submit.OK , null , null , "Ok" , "Cancel" );
	}
}

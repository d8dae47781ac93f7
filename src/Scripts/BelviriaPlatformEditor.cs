/*
 * Runs the in-game level editor. It shows the editor panels and level camera, builds a grid of
 * placeholder tiles, places ground tiles or objects where the player clicks with a selected
 * palette item, and switches between editing and test-playing. Level contents are read from
 * BelviriaPlatformMgr as encoded strings. curSavedLevelData and curSavedObjectData hold the
 * snapshot that Stop and Restart rebuild from and that change detection compares against. Activate
 * must run first: it stores the incoming data and calls OnRestartTriggered, and
 * SpawnPlaceHolderFinish re-enables the buttons once GenerateLevel finishes. Deactivate asks
 * before discarding changes, then slides the panels out and returns control to the main menu.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class BelviriaPlatformEditor : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so if several instances exist the last one to awake wins.
    /// </summary>
    public static BelviriaPlatformEditor core;

	public BelviriaGameMgr gameMgr;
    public Transform placeholderTile;
    public Camera defaultGameCamera;
    public Camera levelCamera;
	public RectTransform topPanel;
	public RectTransform bottomPanel;
    public BelviriaSubmitPanel submitPanel;

    public Slider totalRowSlider;
    public Slider totalColumnSlider;

    public ScrollRect bottomScrollRect;

	/// <summary>
	/// Grid size used for the placeholder block and the camera zoom. It is written only by
	/// OnSliderRowChange and OnSliderColChange, so it follows the sliders only through those
	/// callbacks.
	/// </summary>
	public int curTotalRow;
	public int curTotalColumn;

    public Text colTextLabel;
    public Text rowTextLabel;

    public Button playBtn;
    public Button restartBtn;
    public Button stopBtn;
    public Button backBtn;

    BelviriaLevelItem curActiveItem;

    public bool IsActive = false;
    public bool IsPlayingMode;
    public bool IsEditMode;
    /// <summary>
    /// When false, Deactivate skips the discard prompt. Activate sets it back to true.
    /// </summary>
    public bool IsCheckChangesOnExit = true;

    /// <summary>
    /// Snapshot taken on Play and on an edit-mode Restart. It is fed to GenerateLevel on Stop and
    /// Restart, and in edit mode IsChangeDetected compares against it.
    /// </summary>
    public string curSavedLevelData, curSavedObjectData;
    /// <summary>
    /// Data passed to Activate. A non-empty curDefaultLevelData puts the editor in edit mode.
    /// </summary>
    public string curDefaultLevelData, curDefaultObjectData;
    public string curDefaultLevelName;
    public int curOnlineLevelID;
    public int curSelectedSlotIndex;
	
	void Awake() {
        core = this;
	}

    void OnEnable() {
        IsActive = true;
    }

    void OnDisable() {
        IsActive = false;
    }

	void Start() {
        
	}

    /// <summary>
    /// Empty default data means a new level. Otherwise the strings are an existing level to edit,
    /// and OnRestartTriggered derives the grid size from them.
    /// </summary>
    public void Activate(string _levelData = "", string _objectData = "", int _slotIndex = 0, int _levelID = -1) {
        if(BelviriaPlatformMgr.core != null) {
            BelviriaPlatformMgr.core.ResetParameters();
        }
        submitPanel.gameObject.SetActive(false);

        playBtn.interactable = false;
        restartBtn.interactable = true;
        backBtn.interactable = true;
        

        // Reset to a 4x4 grid. In edit mode OnRestartTriggered then overwrites these with the size
        // parsed from the level data.
        totalRowSlider.value = 4;
        totalColumnSlider.value = 4;

        bottomScrollRect.normalizedPosition = new Vector2(0, 1);

        if(defaultGameCamera != null) {
            defaultGameCamera.gameObject.SetActive(false);
        }
        levelCamera.gameObject.SetActive(true);
		
        // The panels are pushed 200 units off screen before the object is enabled, then tweened
        // back to 0 over 0.3 s after a 0.2 s delay.
        if(topPanel != null) {
            topPanel.anchoredPosition = new Vector2(0, 200);
        }
        if(bottomPanel != null) {
		    bottomPanel.anchoredPosition = new Vector2(0, -200);
        }
        gameObject.SetActive(true);
		
        if(topPanel != null) {
            topPanel.DOAnchorPosY(0, 0.3f).SetDelay(0.2f);
        }
        if(bottomPanel != null) {
            bottomPanel.DOAnchorPosY(0, 0.3f).SetDelay(0.2f);
        }

        gameMgr.IsGameRunning = false;

        gameMgr.gameObject.SetActive(true);
        stopBtn.gameObject.SetActive(false);

        // Cleared so a snapshot from an earlier session cannot leak into this one.
        curSavedLevelData = string.Empty;
        curSavedObjectData = string.Empty;

        curDefaultLevelData = _levelData;
        curDefaultObjectData = _objectData;
        curSelectedSlotIndex = _slotIndex;
        curOnlineLevelID = _levelID;

        // An existing level fixes the grid size, so the sliders are locked.
        if(curDefaultLevelData != string.Empty) {
            IsEditMode = true;
            totalRowSlider.interactable = false;
            totalColumnSlider.interactable = false;
        } else {
            IsEditMode = false;
            totalRowSlider.interactable = true;
            totalColumnSlider.interactable = true;
        }

        // Builds the placeholders and the level for the current mode.
        OnRestartTriggered();

        IsActive = true;
        IsCheckChangesOnExit = true;
    }

	public void Deactivate() {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }

        // The dialog's OK runs OnExecuteDeactivate. Cancel leaves the editor open.
        if(IsChangeDetected() && IsCheckChangesOnExit == true) {
            BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, string.Empty, "Discard Changes?", BelviriaDialogController.Submit.OK_Cancel, OnExecuteDeactivate, null, "Ok", "Cancel");
        } else {
            OnExecuteDeactivate();
        }
	}

    /// <summary>
    /// DeactivateComplete is chained only to the bottom panel's tween, so the camera swap and
    /// main-menu hand-off run only when bottomPanel is assigned.
    /// </summary>
    void OnExecuteDeactivate() {
        if(curActiveItem != null) {
            curActiveItem.Deselected();
        }

        curActiveItem = null;

        BelviriaPlatformMgr.core.DestroyPlaceHolders();
        gameMgr.DestroyLevel(false);

        if(topPanel != null) {
            topPanel.DOAnchorPosY(200, 0.2f);
        }
        if(bottomPanel != null) {
            bottomPanel.DOAnchorPosY(-200, 0.2f).OnComplete(DeactivateComplete);
        }

        BelviriaPlatformMgr.core.ResetParameters();

        IsActive = false;
    }

    /// <summary>
    /// Runs after the bottom panel has slid out. It hides the editor and level camera, restores the
    /// default game camera and notifies the main menu.
    /// </summary>
    void DeactivateComplete() {
        levelCamera.gameObject.SetActive(false);
        gameObject.SetActive(false);

        gameMgr.IsGameRunning = false;
        gameMgr.gameObject.SetActive(false);
        if(defaultGameCamera != null) {
            defaultGameCamera.gameObject.SetActive(true);
        }

        MainMenu.core.OnBuildLevelTriggered();
    }

	public void OnSliderRowChange(float val) {
		// The cast truncates, so 4.7 becomes 4.
		curTotalRow = (int)val;
        rowTextLabel.text = curTotalRow.ToString();
	}

	public void OnSliderColChange(float val) {
		curTotalColumn = (int)val;
        colTextLabel.text = curTotalColumn.ToString();
	}

    /// <summary>
    /// In edit mode the current level is compared with the last snapshot. For a new level it is
    /// compared with the empty-level encoding, so any placed tile or object counts as a change.
    /// </summary>
    public bool IsChangeDetected() {
        if(IsEditMode) {
            return curSavedLevelData != BelviriaPlatformMgr.core.GetEncodedLevelData() || curSavedObjectData != BelviriaPlatformMgr.core.GetEncodedObjectData();
        }

        return BelviriaPlatformMgr.core.GetEmptyLevelData() != BelviriaPlatformMgr.core.GetEncodedLevelData() || BelviriaPlatformMgr.core.GetEmptyObjectData() != BelviriaPlatformMgr.core.GetEncodedObjectData();
    }

    public void OnPlayTriggered() {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }

        // Play requires at least one spawn point and one item, and any portal count except exactly
        // 1. The first failing check shows a notice and returns without starting.
        if(BelviriaPlatformMgr.core.GetLevelSpawnPointCount() == 0) {
            if(BelviriaDialogController.core != null) {
                BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Make sure at least you have 1 Character", BelviriaDialogController.Submit.OK, CancelPlay, null, "Ok", "Cancel");
            } else {
                CancelPlay();
            }

            return;
        }

        if(BelviriaPlatformMgr.core.GetLevelItemCount() == 0) {
            if(BelviriaDialogController.core != null) {
                BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Make sure at least you have 1 Item", BelviriaDialogController.Submit.OK, CancelPlay, null, "Ok", "Cancel");
            } else {
                CancelPlay();
            }

            return;
        }

        if(BelviriaPlatformMgr.core.GetLevelWarpPortalCount() == 1) {
            if(BelviriaDialogController.core != null) {
                BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "You only place 1 Portal Tile,\nYou need another Portal Tile to make it work", BelviriaDialogController.Submit.OK, null, null, "Ok", "Cancel");
            } else {
                CancelPlay();
            }

            return;
        }

        

        // The snapshot is taken before play so that Stop can rebuild the edited layout.
        curSavedLevelData = BelviriaPlatformMgr.core.GetEncodedLevelData();
        curSavedObjectData = BelviriaPlatformMgr.core.GetEncodedObjectData();

        IsPlayingMode = true;

        gameMgr.IsGameRunning = true;
        backBtn.interactable = false;

        playBtn.gameObject.SetActive(false);
        stopBtn.gameObject.SetActive(true);

        // IsPlayingMode is already true here, so Restart regenerates the level from the snapshot.
        OnRestartTriggered();
    }

    void CancelPlay() {
            IsPlayingMode = false;
            gameMgr.IsGameRunning = false;
    }

    /// <summary>
    /// The buttons stay locked until GenerateLevel calls SpawnPlaceHolderFinish.
    /// DestroyPlaceHolders is not called here, unlike an edit-mode restart.
    /// </summary>
    public void OnStopTriggered() {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }

        if(curActiveItem != null) {
            curActiveItem.Deselected();
        }

        curActiveItem = null;

        IsPlayingMode = false;

        gameMgr.IsGameRunning = false;

        playBtn.gameObject.SetActive(true);
        stopBtn.gameObject.SetActive(false);

        restartBtn.interactable = false;
        playBtn.interactable = false;

        backBtn.interactable = false;

        gameMgr.DestroyLevel(false);
        BelviriaPlatformMgr.core.GenerateLevel(curSavedLevelData, curSavedObjectData, SpawnPlaceHolderFinish);
    }

    public void OnRestartTriggered() {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        
        
        // In play mode only the level is rebuilt from the snapshot. The placeholders, sliders and
        // camera are left alone.
        if(IsPlayingMode) {
            gameMgr.DestroyLevel(false);
            BelviriaPlatformMgr.core.GenerateLevel(curSavedLevelData, curSavedObjectData, SpawnPlaceHolderFinish);
        } else {
            if(curActiveItem != null) {
                curActiveItem.Deselected();
            }

            curActiveItem = null;

            // Locked while the level regenerates. SpawnPlaceHolderFinish unlocks them.
            restartBtn.interactable = false;
            playBtn.interactable = false;
            backBtn.interactable = false;

            BelviriaPlatformMgr.core.DestroyPlaceHolders();
            gameMgr.DestroyLevel(false);

            if(IsEditMode) {
                string[] allRows;
                // Rows are separated by '~' and columns by ',' within the first row. For example
                // "a,b,c~d,e,f" gives 2 rows and 3 columns.
                if(curDefaultLevelData.Contains("~")) {
                    allRows = curDefaultLevelData.Split('~');
                } else {
                    allRows = new string[] { curDefaultLevelData };
                }

                string[] allColumns;
                if(allRows[0].Contains(",")) {
                    allColumns = allRows[0].Split(',');
                } else {
                    allColumns = new string[] { allRows[0] };
                }

                // The size reaches curTotalRow and curTotalColumn only through the slider
                // callbacks, which the placeholder call below reads.
                totalRowSlider.value = allRows.Length;
                totalColumnSlider.value = allColumns.Length;

                curSavedLevelData = curDefaultLevelData;
                curSavedObjectData = curDefaultObjectData;
            }

            BelviriaPlatformMgr.core.GenerateLevelPlaceHolderBlock(curTotalRow, curTotalColumn, placeholderTile);

            // For a new level the baseline is the empty encoding, the same value IsChangeDetected
            // compares against.
            if(IsEditMode == false) {
                curSavedLevelData = BelviriaPlatformMgr.core.GetEmptyLevelData();
                curSavedObjectData = BelviriaPlatformMgr.core.GetEmptyObjectData();
            }

            // The camera stays at size 4 up to 4 tiles per side. Beyond that it is 4 + 0.5 × the
            // larger side: 5 gives 6.5 and 10 gives 9.
            float maxAxis = Mathf.Max(curTotalRow, curTotalColumn);

            if(maxAxis > 4) {
                levelCamera.orthographicSize = 4f + (5f * (maxAxis / 10f));
            } else {
                levelCamera.orthographicSize = 4f;
            }

            BelviriaPlatformMgr.core.GenerateLevel(curSavedLevelData, curSavedObjectData, SpawnPlaceHolderFinish);
        }
    }
	
	/// <summary>
	/// Callback passed to GenerateLevel. It re-enables the buttons and, in play mode, starts the
	/// game and keeps Back locked.
	/// </summary>
	public void SpawnPlaceHolderFinish() {
        restartBtn.interactable = true;
        playBtn.interactable = true;
        if(IsPlayingMode) {
            gameMgr.IsGameRunning = true;
            backBtn.interactable = false;
        } else {
            backBtn.interactable = true;
        }
	}

    /// <summary>
    /// The previous highlight is always cleared. In play mode the method returns early, so
    /// curActiveItem keeps its old reference but shows no highlight.
    /// </summary>
    public void OnItemClick(BelviriaLevelItem levelItem) {
        if(curActiveItem != null) {
            curActiveItem.Deselected();
        }

        if(IsPlayingMode) {            
            return;
        }

        curActiveItem = levelItem;
        curActiveItem.Selected();

        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    public void ShowSubmitWindow() {
        // Invoked by name after 0.5 s, so renaming OpenSubmitWindow stops this without a compile
        // error.
        Invoke("OpenSubmitWindow", 0.5f);
    }

    void OpenSubmitWindow() {
        submitPanel.Activate();

        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    void Update() {
        // Clicks over UI, during play or while any dialog is open are ignored, so palette and
        // dialog clicks do not also place tiles.
        if(EventSystem.current.IsPointerOverGameObject(0))
            return;
        
        if(IsPlayingMode)
            return;
        
        if(BelviriaDialogController.core != null && BelviriaDialogController.core.GetDialogLength() > 0)
            return;
        
        if(Input.GetMouseButtonDown(0) && curActiveItem != null) {
            Vector3 mousePos = levelCamera.ScreenToWorldPoint(Input.mousePosition);
            // A zero-direction 2D raycast returns the collider under the point.
            RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);

            if (hit.collider != null) {
                BelviriaPlatformTile platformTile = hit.transform.GetComponent<BelviriaPlatformTile>();

                if(platformTile != null) {
                    // Ground items replace the tile at the clicked row and column, and object
                    // items place an object there. Other tile types do nothing.
                    if(curActiveItem.tileType == BelviriaPlatformMgr.TILE_TYPE_GROUND) {
                        BelviriaPlatformMgr.core.SpawnTileAt(curActiveItem.tileID, platformTile.tileRow, platformTile.tileCol);
                    } else if(curActiveItem.tileType == BelviriaPlatformMgr.TILE_TYPE_OBJECT) {
                        BelviriaPlatformMgr.core.SpawnObjectAt(curActiveItem.tileID, platformTile.tileRow, platformTile.tileCol);
                    }
                } 
            } 
        }
    }
}

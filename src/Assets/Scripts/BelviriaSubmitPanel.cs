/*
 * Pops up a panel that names and uploads the level open in BelviriaPlatformEditor, either as a new
 * submission or, when IsEditMode is set, as an edit of the selected slot. OnSubmitTriggered checks
 * the name and, in edit mode, asks for confirmation. ExecuteSubmitLevel then packs the level into
 * a ':'-separated string, shows a pending dialog, subscribes OnSubmitLevelFinish and posts to
 * BelviriaMysqlConnector before closing the panel. OnSubmitLevelFinish unsubscribes, replaces the
 * pending dialog with a result alert and, on success, records the achievement, event and
 * analytics. The Facebook and Google buttons only start a login or connection.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

using Facebook.Unity;

public class BelviriaSubmitPanel : MonoBehaviour {

    public Transform rootPanel;
    
    public InputField    levelNameInputField;
    public Button   fbButton;
    public Button   googleButton;
    public Sprite   fbConnectedSprite;
    public Sprite   fbDisconnectedSprite;
    public Sprite   googleConnectedSprite;
    public Sprite   googleDisconnectedSprite;
    public Sprite   gameCenterConnectedSprite;
    public Sprite   gameCenterDisconnectedSprite;
    public Text     submitInfo;
    public Button   submitButton;
    public Text     submitButtonText;
    public Text     titleLabel;
    public void Activate()
    {
        
        // Position and scale are reset before the object is shown, so the pop-in starts from a
        // fifth of full size every time.
        rootPanel.localPosition = Vector3.zero;
        rootPanel.localScale = new Vector3(0.2f, 0.2f, 1);
        this.gameObject.SetActive(true);

        // OutElastic with amplitude 1.05 overshoots and then settles at full size over 0.8
        // seconds.
        rootPanel.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutElastic, 1.05f, 0.0f);

       

        if(!BelviriaPlatformEditor.core.IsEditMode)
        {
            submitInfo.text = "You have to be connected to Google Play Games and Facebook to Submit a level";
            submitButtonText.text = "Submit";
            titleLabel.text = "Submit Level";
        }
        else
        {
            submitInfo.text = "You have to be connected to Google Play Games and Facebook to Edit a level";
            submitButtonText.text = "Edit";
            titleLabel.text = "Edit Level";
        }

        // An edit keeps the level's existing name: it is filled from curDefaultLevelName and
        // locked. A new submission starts blank and editable.
        if (BelviriaPlatformEditor.core.IsEditMode)
        {
            levelNameInputField.text = BelviriaPlatformEditor.core.curDefaultLevelName;
            levelNameInputField.interactable = false;
        }
        else
        {
            levelNameInputField.text = string.Empty;
            levelNameInputField.interactable = true;
        }

        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySE(BelviriaResource.instance.fanfareSFX);
        }
    }

    /// <summary>
    /// Clears the name, hides the panel, then tells the editor to stop. ExecuteSubmitLevel calls
    /// this right after posting, so the editor stop also runs while the request is still pending.
    /// </summary>
    public void Deactivate()
    {
        levelNameInputField.text = string.Empty;
        
        this.gameObject.SetActive(false);
        BelviriaPlatformEditor.core.OnStopTriggered();
    }

    public void OnCancelSubmitTriggered()
    {
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }

        Deactivate();
    }

    public void OnSubmitTriggered()
    {
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }

        // IsNullOrEmpty rejects only null or empty text, so a name made only of spaces passes.
        if (string.IsNullOrEmpty(levelNameInputField.text))
        {
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.AddDialog (
                    BelviriaDialogController.DialogType.ALERT, 
                    string.Empty, 
                    "Please Insert your Level Name", 
                    BelviriaDialogController.Submit.OK, 
                    null, 
                    null, 
                    "Ok", 
                    "Cancel");
            }
            return;
        }

        // A new level submits at once. An edit runs ExecuteSubmitLevel only from the
        // confirmation's OK callback, so without a dialog controller nothing is sent in edit mode.
        if (!BelviriaPlatformEditor.core.IsEditMode)
        {
            ExecuteSubmitLevel();
        }
        else
        {
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.AddDialog (
                    BelviriaDialogController.DialogType.QUESTION, 
                    string.Empty, 
                    "Editing level will reset the Likes Count to 0\nEdit this Level?", 
                    BelviriaDialogController.Submit.OK_Cancel, 
                    ExecuteSubmitLevel, 
                    null, 
                    "Ok", 
                    "Cancel");
            }
        }
    }


    /// <summary>
    /// Reads all the data it sends from the editor and game manager at call time. In edit mode it
    /// therefore reflects their state when the confirmation is accepted.
    /// </summary>
    void ExecuteSubmitLevel()
    {
        float levelOrthoSize = BelviriaPlatformEditor.core.levelCamera.orthographicSize;
        // The parts are layout, objects, movement history and camera size, in the order
        // BelviriaBuildList.SetLevelData splits them. The size uses the invariant culture, so 5.5
        // is written "5.5" on every locale, matching that parse.
        string levelData = BelviriaPlatformEditor.core.curSavedLevelData + ":" + BelviriaPlatformEditor.core.curSavedObjectData + ":" + BelviriaGameMgr.core.GetMovementHistoryData() + ":" + levelOrthoSize.ToString(System.Globalization.CultureInfo.InvariantCulture);

        // The pending dialog stays up until OnSubmitLevelFinish clears all dialogs.
        if (!BelviriaPlatformEditor.core.IsEditMode)
        {
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.AddDialog(
                    BelviriaDialogController.DialogType.PENDING,
                    string.Empty,
                    "Please Wait\nSubmitting Level...",
                    BelviriaDialogController.Submit.NONE,
                    null,
                    null,
                    "Ok",
                    "Cancel");
            }
        }
        else
        {
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.AddDialog(
                    BelviriaDialogController.DialogType.PENDING,
                    string.Empty,
                    "Please Wait\nEditing Level...",
                    BelviriaDialogController.Submit.NONE,
                    null,
                    null,
                    "Ok",
                    "Cancel");
            }
        }
        
        // register event before request
        BelviriaMysqlConnector.core.OnSubmitLevelFinish += OnSubmitLevelFinish;
        // curSelectedSlotIndex is passed along with the name and data. The handler registered
        // above removes itself on the first response, so each post is handled once.
        BelviriaMysqlConnector.core.PostLevelToServer(levelNameInputField.text, levelData, BelviriaPlatformEditor.core.curSelectedSlotIndex);
        // The panel closes while the request is pending; the handler still runs on this component
        // through the event subscription.
        Deactivate();
    }

    public void OnFBTriggered()
    {
        // OnAuth is subscribed before Login so it is in place when auth completes. It unsubscribes
        // itself, so one tap handles one result.
        BelviriaServiceFB.OnAuthCompleteAction += OnAuth;
        BelviriaServiceFB.core.Login();
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    public void OnGoogleTriggered()
    {
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
        // Only starts the connection; this panel gets no result back from it.
        BelviriaServiceCenter.core.Connect();
    }

    void OnAuth(IResult result)
    {
        BelviriaServiceFB.OnAuthCompleteAction -= OnAuth;

        //Check if the connection to facebook was successfull
        if (BelviriaServiceFB.core.IsLoggedIn)
        {
            BelviriaServiceFB.core.LoadUserInfo();           
        }
    }

    void OnSubmitLevelFinish(BelviriaXML xmlDoc)
    {
        // unregister event after get response
        BelviriaMysqlConnector.core.OnSubmitLevelFinish -= OnSubmitLevelFinish;
        // A null document is handled below as a connection failure.
        if (xmlDoc != null)
        {
            // Reads the error attribute of the first Data node: "0" means success, and any other
            // value is shown to the player as the error code.
            BelviriaXMLNode node = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
            if (node != null)
            {
                string xml_Error = node.GetAttributes("error");
                if (xml_Error == "0")
                {
                    if (BelviriaDialogController.core != null)
                    {
                        // Removing all dialogs first clears the pending dialog from
                        // ExecuteSubmitLevel before the result appears.
                        BelviriaDialogController.core.RemoveAllDialog();
                        if (!BelviriaPlatformEditor.core.IsEditMode)
                        {
                            // OK on the success alert runs BackToBuildLevelList, which closes the
                            // editor. The failure alerts have no callback, so the editor stays
                            // open for another try.
                            BelviriaDialogController.core.AddDialog(
                                BelviriaDialogController.DialogType.ALERT,
                                string.Empty,
                                "Your level has been submitted!",
                                BelviriaDialogController.Submit.OK,
                                BackToBuildLevelList,
                                null,
                                "Ok",
                                "Cancel");
                        }
                        else
                        {
                            BelviriaDialogController.core.AddDialog(
                                BelviriaDialogController.DialogType.ALERT,
                                string.Empty,
                                "Your level has been edited!",
                                BelviriaDialogController.Submit.OK,
                                BackToBuildLevelList,
                                null,
                                "Ok",
                                "Cancel");
                        }

                        // The achievement, event and analytics calls sit inside the dialog
                        // controller check, so they run only when a controller exists.
                        if (BelviriaServiceCenter.core != null)
                        {
                            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
                        }

                        if (BelviriaServiceQuestsAndEvents.core != null)
                        {
                            BelviriaServiceQuestsAndEvents.core.IncrementEvent("EVENT_ID_PLACEHOLDER");
                        }

                        if (!BelviriaPlatformEditor.core.IsEditMode)
                        {
                            BelviriaServiceAnalytics.core.Log("OnSubmitLevelSuccess", "-");
                        }
                        else
                        {
                            BelviriaServiceAnalytics.core.Log("OnEditLevelSuccess", "-");
                        }
                    }
                }
                else
                {
                    // On failure, analytics are logged only in the branches below, and only when
                    // the dialog controller exists.
                    if (BelviriaDialogController.core != null)
                    {
                        BelviriaDialogController.core.RemoveAllDialog();
                        if (!BelviriaPlatformEditor.core.IsEditMode)
                        {
                            BelviriaDialogController.core.AddDialog(
                                BelviriaDialogController.DialogType.ALERT,
                                string.Empty,
                                "Submit failed!\nError Code : " + xml_Error,
                                BelviriaDialogController.Submit.OK,
                                null,
                                null,
                                "Ok",
                                "Cancel");

                            BelviriaServiceAnalytics.core.Log("OnSubmitLevelFailed", "-");
                        }
                        else
                        {
                            BelviriaDialogController.core.AddDialog(
                                BelviriaDialogController.DialogType.ALERT,
                                string.Empty,
                                "Edit failed!\nError Code : " + xml_Error,
                                BelviriaDialogController.Submit.OK,
                                null,
                                null,
                                "Ok",
                                "Cancel");

                            BelviriaServiceAnalytics.core.Log("OnEditLevelFailed", "-");
                        }
                    }
                }
            }
        }
        else
        {
            // Connection failures show an alert but send no analytics.
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.RemoveAllDialog();
                if (!BelviriaPlatformEditor.core.IsEditMode)
                {
                    BelviriaDialogController.core.AddDialog(
                        BelviriaDialogController.DialogType.ALERT,
                        string.Empty,
                        "Submit failed!\nPlease check your internet connection.",
                        BelviriaDialogController.Submit.OK,
                        null,
                        null,
                        "Ok",
                        "Cancel");
                }
                else
                {
                    BelviriaDialogController.core.AddDialog(
                        BelviriaDialogController.DialogType.ALERT,
                        string.Empty,
                        "Edit failed!\nPlease check your internet connection.",
                        BelviriaDialogController.Submit.OK,
                        null,
                        null,
                        "Ok",
                        "Cancel");
                }
            }
        }

        // Plays on every response, success or failure.
        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    void BackToBuildLevelList()
    {
        // The flag is cleared before Deactivate, so it is already false while the editor closes.
        BelviriaPlatformEditor.core.IsCheckChangesOnExit = false;
        BelviriaPlatformEditor.core.Deactivate();
    }
}

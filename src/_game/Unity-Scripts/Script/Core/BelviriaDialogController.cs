/*
 * Holds the integer codes for dialog and button types, and the controller that creates dialogs
 * from a prefab under one container. Each new dialog is added to a list, so the last one added is
 * on top. A single dialog is removed through RemoveDialog, usually from its own buttons.
 * RemoveAllDialog destroys all of them without running any callback.
 */
using System.Collections.Generic;
using UnityEngine;

// dialog types: 0 loading, 1 notice (one answer), 2 question
public static class DIALOG_TYPE
{
	public const int LOADING = 0;
	public const int NOTIF = 1;
	public const int INGAME = 2;
}

public static class BelviriaDialogType
{
	public const int LOADING = 0;
	public const int OK = 1;
	public const int OKCANCEL = 1;
	public const int ERROR = 1;
	public const int YESNO = 2;
}

public class BelviriaDialogController : BelviriaMonoBehaviour
{
	public static BelviriaDialogController core;
	
	public static class DialogType
	{
		public const int PENDING = 0;
		public const int ALERT = 1;
		public const int QUESTION = 2;
	}
	
	// button types: 0 none, 1 one button, 2 two buttons
	public static class Submit
	{
		public const int NONE = 0;
		public const int OK = 1;
		public const int OK_Cancel = 2;
	}
	
	public const int OK = 1;
	public const int ERROR = 1;
	public const int YESNO = 2;
	
	public BelviriaDialog dialogPrefab;
	public Transform dialogContainer;
	
	// shown dialogs, the last one on top
	private List<BelviriaDialog> dialogs = new List<BelviriaDialog>();
	
	void Awake()
	{
		core = this;
	}
	
	/// <summary>
	/// Dialogs stack without limit, and each call adds one more even when the same message is
	/// already shown.
	/// </summary>
	public void AddDialog(int dialogType, string title, string message, int buttonType, System.Action leftButtonCallback = null, System.Action rightButtonCallback = null, string leftButtonLabel = "Ok", string rightButtonLabel = "Cancel")
	{
		BelviriaDialog dialog = Instantiate(dialogPrefab);
		dialog.transform.SetParent(dialogContainer, false);
		dialog.Init(dialogType, title, message, buttonType, leftButtonCallback, rightButtonCallback, leftButtonLabel, rightButtonLabel);
		dialogs.Add(dialog);
		
		if(BelviriaGameData.showLogs)
			Debug.Log("Dialog : " + message);
	}
	
	// false when the dialog was already closed
	public bool RemoveDialog(BelviriaDialog dialog)
	{
		// List.Remove compares references, so the same dialog is removed and destroyed only once.
		if(!dialogs.Remove(dialog))
			return false;
		
		Destroy(dialog.gameObject);
		return true;
	}
	
	public int GetDialogLength()
	{
		return dialogs.Count;
	}
	
	public BelviriaDialog GetCurrentActiveDialog()
	{
		if(dialogs.Count == 0)
			return null;
		
		// The last one added is the current one.
		return dialogs[dialogs.Count - 1];
	}
	
	public void RemoveAllDialog()
	{
		for(int i = dialogs.Count - 1; i >= 0; i--)
		{
			// Entries already destroyed compare equal to null in Unity and are skipped.
			if(dialogs[i] != null)
				Destroy(dialogs[i].gameObject);
		}
		dialogs.Clear();
	}
}

/*
 * A selectable list entry that toggles a highlight image and recolors its text and background
 * between an enabled color and a disabled color. lockSelection keeps the highlight on through
 * Deselected. AddClickEventHandler attaches to a Button on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

public class GameMenuSelectionList : BelviriaMonoBehaviour {
	
	public int id;
    public string stringID;
	public Image bg;
	public Image highlight;
	public bool lockSelection;
	public CanvasGroup cg;
	public RectTransform rt;
	
	public Text text;
	
	public Color enableColor = Color.white;
	public Color disableColor = Color.grey;
	
	#region METHODS

		public virtual void Selected() {
			if( highlight != null ) highlight.gameObject.SetActive(true);
		}
		
		public virtual void Deselected() {
			if( !lockSelection && highlight != null ) highlight.gameObject.SetActive(false);
		}
		
        public void Enable()
        {
            if (text != null) text.color = enableColor;
            if (bg != null) bg.color = enableColor;
        }
		
		public void Disable()
        {
            if (text != null) text.color = disableColor;
            if (bg != null) bg.color = disableColor;
		}
		
		public void AddClickEventHandler( UnityAction callback )
        {
			Button btn = GetComponent<Button> ();
            // Listeners are appended without clearing, so each call adds one more invocation per
            // click; without a Button the call does nothing.
            if (btn != null) btn.onClick.AddListener(() => {callback();});
		}
		
		/// <summary>
		/// This empty virtual hook is not connected to the button here.
		/// </summary>
		public virtual void OnClick()
		{
			
		}
		
	#endregion
	
}

using UnityEngine;

// the gameplay hint panel: 0-3 the next swipe up/right/down/left, 4 and 5 the tutorial tips, 6 a wrong move
public class BelviriaHelper : MonoBehaviour {
	public GameObject panel;
	public GameObject[] tips;
	public bool IsShowing;

	/// <summary>
	/// an index outside the tips array hides every tip but still shows the panel.
	/// </summary>
	public void Show(int index){
		panel.SetActive(true);
		for(int i = 0; i < tips.Length; i++){
			tips[i].SetActive(i == index);
		}
		IsShowing = true;
	}

	public void Hide(){
		for(int i = 0; i < tips.Length; i++){
			tips[i].SetActive(false);
		}
		panel.SetActive(false);
		IsShowing = false;
	}
}

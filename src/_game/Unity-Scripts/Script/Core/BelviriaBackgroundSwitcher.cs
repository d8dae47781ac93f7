using UnityEngine;

// day (BG1) and night (BG2) backgrounds; menus that cover the screen turn the current one off
public class BelviriaBackgroundSwitcher : BelviriaMonoBehaviour
{
	public static BelviriaBackgroundSwitcher core;
	
	public GameObject bg1;
	public GameObject bg2;
	
	private GameObject currentActiveBG;
	
	void Awake()
	{
		core = this;
		currentActiveBG = bg1;
	}
	
	public void SwitchToBG1()
	{
		Switch(bg1, bg2);
	}
	
	public void SwitchToBG2()
	{
		Switch(bg2, bg1);
	}
	
	void Switch(GameObject bg, GameObject other)
	{
		other.SetActive(false);
		bg.SetActive(true);
		currentActiveBG = bg;
	}
	
	public void EnableCurrentActiveBG()
	{
		currentActiveBG.SetActive(true);
	}
	
	public void DisableCurrentActiveBG()
	{
		currentActiveBG.SetActive(false);
	}
}

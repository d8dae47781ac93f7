using UnityEngine;

// counts down the seconds until the next free reward
public class BelviriaCoinBonusTimer : BelviriaMonoBehaviour
{
	public static BelviriaCoinBonusTimer core;
	
	// seconds left, 0 when the free reward is ready
	public float timeElapsed;
	
	void Awake()
	{
		core = this;
	}
	
	void Update()
	{
		if(timeElapsed > 0)
		{
			timeElapsed -= Time.deltaTime;
			if(timeElapsed < 0)
				timeElapsed = 0;
		}
	}
	
	public void StartTimer(float seconds)
	{
		timeElapsed = seconds;
	}
	
	// hh:mm:ss
	public string GetElapsedWithTimeFormat()
	{
		int seconds = (int)System.Math.Ceiling(timeElapsed);
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}
}

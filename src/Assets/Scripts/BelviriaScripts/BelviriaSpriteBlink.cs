/*
 * Loops a sprite's alpha through timed phases run from Update: fade up from minAlpha to maxAlpha
 * over blinkDelay, hold at maxAlpha for stayDelay if it is positive, fade down over showDelay,
 * then start again. Each phase runs while its elapsed counter is below its delay, and ending a
 * phase zeroes the next phase's counter.
 */
using UnityEngine;

public class BelviriaSpriteBlink : MonoBehaviour
{
	public float stayDelay;
	private float blinkElapsed;
	private float showElapsed;
	private float stayElapsed;
	public float blinkDelay = 0.15f;
	public float showDelay = 0.5f;
	public float minAlpha;
	public float maxAlpha = 1;
	public int noShowDelayBlinkCount = 0;
	[SerializeField]
	private int curBlinkCount = 0;
	public bool randomizeNoShowDelayBlinkCount;
		
	public SpriteRenderer widget;

	void Start () 
	{
		widget = GetComponent<SpriteRenderer>();
		// Setting these to their delays marks the hold and the fade-down as done, so the first
		// Update fades up from zero.
		showElapsed = showDelay;
		stayElapsed = stayDelay;
		blinkElapsed = 0;
		widget.color = new Color (1,1,1,minAlpha);
	}
	
	public void OnEnable()
	{
		widget = GetComponent<SpriteRenderer>();
		showElapsed = showDelay;
		stayElapsed = stayDelay;
		blinkElapsed = 0;
		curBlinkCount = 0;
	}
	void Update () 
	{
		// blink
		if(blinkElapsed<blinkDelay) 
		{
			blinkElapsed+=Time.deltaTime;
			widget.color = new Color (1,1,1,minAlpha+blinkElapsed/blinkDelay*(maxAlpha-minAlpha));
			if(blinkElapsed>=blinkDelay)
			{
				// With a count of 3, blinks one and two skip the hold; the third holds and then
				// restarts the count.
				if(noShowDelayBlinkCount>0)
				{
					curBlinkCount++;
					if(curBlinkCount>=noShowDelayBlinkCount)
					{
						int randomNum = Random.Range(0,101);
						if(randomizeNoShowDelayBlinkCount)
						{
							// Range(0,101) gives 0 to 100, so 51 to 100 restart the count at 1,
							// which shortens the next run by one.
							if(randomNum>50)
							{
								randomNum = 1;
							}
							else
							{
								randomNum = 0;
							}
						}
						else
						{
							randomNum = 0;
						}
						curBlinkCount = randomNum;
						if(stayDelay>0)
						{
							stayElapsed=0;
						}
						else 
						{
							showElapsed = 0;
						}
					}
					else
					{
						stayElapsed=stayDelay;
						showElapsed = 0;
					}
				}
				else if(stayDelay>0)
				{
					stayElapsed=0;
				}
				else 
				{
					showElapsed = 0;
				}
				widget.color = new Color (1,1,1,maxAlpha);
			}
		}
		if(stayElapsed<stayDelay)
		{
			stayElapsed += Time.deltaTime;
			if(stayElapsed>=stayDelay)
			{
				showElapsed = 0;
			}
		}
		if(showElapsed<showDelay) 
		{
			showElapsed+=Time.deltaTime;
			widget.color = new Color (1,1,1,maxAlpha - (showElapsed/showDelay*(maxAlpha-minAlpha)));
			if(showElapsed>=showDelay)
			{
				blinkElapsed = 0;
				widget.color = new Color (1,1,1,minAlpha);
			}
		}
	}
}

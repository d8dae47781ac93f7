/*
 * Maps the screen aspect, clamped between minAspect and maxAspect, to a ratio from 0 to 1. That
 * ratio either becomes the CanvasScaler's match value or interpolates one reference-resolution
 * axis between minSize and maxSize. This runs on Start and on each UpdateDynamicCanvas message
 * while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaDynamicCanvasScaler : MonoBehaviour
{
	public bool matchWidthOrHeight;
	public bool updateWidthSize;
	
	public float minAspect = 0.5625f;			// 9:16
	public float maxAspect = 0.75f; 			// 3:4
	public float minSize = 640;
	public float maxSize = 800;
	
	void OnEnable()
	{
		Messenger.AddListener("UpdateDynamicCanvas", UpdateCanvas);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("UpdateDynamicCanvas", UpdateCanvas);
	}
	
	void Start()
	{
		UpdateCanvas();
	}
	
	void UpdateCanvas()
	{
		float runtimeAspect = Screen.width / (float) Screen.height;
		float aspectDifference = maxAspect - minAspect;
		runtimeAspect = Mathf.Clamp(runtimeAspect, minAspect, maxAspect);
		// Example: an aspect of 0.65625 gives (0.65625 - 0.5625) / 0.1875 = 0.5, which sets a size
		// of 720 with the default values.
		float ratio = (runtimeAspect - minAspect) / aspectDifference;

		// round to the first 3 digit
		string ratioString = ratio.ToString("0.000");
		ratio = float.Parse(ratioString);
		
		CanvasScaler scaler = GetComponent<CanvasScaler>();
		if(matchWidthOrHeight)
		{
			scaler.matchWidthOrHeight = ratio;	
		}
		else
		{
			Vector2 res = scaler.referenceResolution;
			float value = minSize + (maxSize - minSize) * ratio;
			if(updateWidthSize)
			{
				res.x = value;
			}
			else
			{
				res.y = value;
			}		
			
			scaler.referenceResolution = res;
		}
	}
}

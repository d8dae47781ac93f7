// the in-game transition: covers the board while a level is fetched or changed
public class BelviriaSPTransition : BelviriaFadeCover
{
	public static BelviriaSPTransition core;
	
	public float duration = 0.3f;
	
	void Awake()
	{
		core = this;
	}
	
	// autoFadeOut: clear the cover again right after the callback
	public void FadeIn(bool autoFadeOut, System.Action callback)
	{
		Fade(1, duration, () => {
			if(callback != null)
				callback();
			if(autoFadeOut)
				FadeOut(null);
		});
	}
	
	public void FadeOut(System.Action callback)
	{
		Fade(0, duration, callback);
	}
}

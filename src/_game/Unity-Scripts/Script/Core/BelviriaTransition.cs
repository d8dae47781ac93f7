/// <summary>
/// A fade cover that Awake registers as the static core.
/// </summary>
public class BelviriaTransition : BelviriaFadeCover
{
	public static BelviriaTransition core;
	
	void Awake()
	{
		core = this;
	}
}

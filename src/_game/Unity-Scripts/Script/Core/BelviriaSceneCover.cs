/// <summary>
/// Adds only Awake, which makes this instance the static core.
/// </summary>
public class BelviriaSceneCover : BelviriaFadeCover
{
	public static BelviriaSceneCover core;
	
	void Awake()
	{
		core = this;
	}
}

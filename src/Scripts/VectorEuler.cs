// swipe directions, as BelviriaPlatformMgr's DIR_ constants
public static class VectorEuler {
	/// <summary>
	/// Clockwise from UP, so (d + 2) % 4 gives the opposite direction.
	/// </summary>
	public const int UP = 0;
	public const int RIGHT = 1;
	public const int DOWN = 2;
	public const int LEFT = 3;
}

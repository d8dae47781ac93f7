/*
 * A plain data holder with no methods; touchID ties these positions, velocity and flags to one
 * touch.
 */
using UnityEngine;

// one finger's swipe state
public class TouchData {
	public int touchID;
	public Vector3 startTouchPos;
	public Vector3 curTouchPos;
	public Vector2 lastPosition;
	public Vector2 swipeVelocity;
	public bool stanbyOnBegin;
	public bool IsSwiping;
}

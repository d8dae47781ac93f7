/*
 * Static pause and menu flags shared across the game. IsGameAndUnitPaused and IsPauseUpdate both
 * report true when gamePaused or unitPaused is set, and ignore cameraPaused.
 */
using UnityEngine;

public class BelviriaGameState
{
	public static bool gamePaused = false;
	
	public static bool unitPaused = false;
	
	public static bool cameraPaused = false;
	
	public static bool gameMenuActive = false;
	
	public static bool interactionReady = false;
	
	public static bool exitingGameplay = false;
	
	public static bool IsGameAndUnitPaused()
	{
		return gamePaused || unitPaused;
	}
	
	public static bool IsInTitleScreen = false;
	
	public static bool IsPauseUpdate()
	{
		return IsGameAndUnitPaused();
	}
}

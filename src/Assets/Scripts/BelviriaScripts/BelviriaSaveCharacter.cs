/*
 * Holds one character's save entry; SetInitialData only clears ownership.
 */
using UnityEngine;

public class BelviriaSaveCharacter {

	public int charIndex;
	public string charID;
	public bool owned;
	public BelviriaUnitData unitData; 

	public void SetInitialData()
	{
		owned = false;
	}
}

/*
 * Base behaviour whose GetDeltaTime scales Time.deltaTime by deltaScale, which defaults to 1.
 */
using UnityEngine;

public class BelviriaMonoBehaviour : MonoBehaviour
{
	protected float deltaScale = 1.0f;
	
	protected float GetDeltaTime()
	{
		return Time.deltaTime * deltaScale;
	}
}

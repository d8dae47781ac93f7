/*
 * Returns a spawned object to its pool, or destroys it, a fixed time after it is spawned. On spawn
 * it caches the named pool and starts a coroutine that counts down frame by frame. When time runs
 * out, OnlyDeactivate picks pooling over destruction.
 */
using UnityEngine;
using System.Collections;


public class BelviriaAutoDespawner : MonoBehaviour
{
    public float destroyTime = 2f;
    public bool OnlyDeactivate;
    public string poolID = "Game";

    private PathologicalGames.SpawnPool gamePool;

    private void OnSpawned()
    {
        // The lookup runs only once, and the cached pool is reused on later respawns.
        if (gamePool == null)
            gamePool = PathologicalGames.PoolManager.Pools[poolID];

        StartCoroutine(DeactivateMe());
    }

    private IEnumerator DeactivateMe()
    {
        var t = destroyTime;
        // A destroyTime of zero or less skips the loop, so the object is left as it is.
        while (t > 0)
        {
            // With destroyTime 2 at 60 fps, this reaches zero after about 120 frames.
            t -= Time.deltaTime;
            if (t <= 0)
            {
                if (OnlyDeactivate)
                {
                    // If the pool is not tracking this transform, the object is only deactivated.
                    if (!gamePool.IsSpawned(transform))
                        gameObject.SetActive(false);
                    else
                        gamePool.Despawn(transform);
                }
                else
                {
                    GameObject.Destroy(gameObject);
                }
            }
            // After it despawns, the loop condition fails on the next frame and the coroutine
            // ends.
            yield return null;
        }
    }
}

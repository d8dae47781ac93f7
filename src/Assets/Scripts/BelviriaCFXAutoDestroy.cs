/*
 * Removes a particle effect once all of its particles have died. On each enable it caches the
 * "Game" pool and starts a polling coroutine. When the system is no longer alive, the object is
 * despawned, deactivated or destroyed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class BelviriaCFXAutoDestroy : MonoBehaviour
{
    public bool OnlyDeactivate;

    private PathologicalGames.SpawnPool gamePool;

    private void OnEnable()
    {
        if (gamePool == null)
            gamePool = PathologicalGames.PoolManager.Pools["Game"];

        // The coroutine is started by name, so it can also be stopped by name.
        StartCoroutine("CheckIfAlive");
    }

    private IEnumerator CheckIfAlive()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();

        while (ps != null)
        {
            // Polling every half second means removal can lag up to 0.5 s behind the effect's end.
            yield return new WaitForSeconds(0.5f);
            // Passing true counts child particle systems too, so nested effects must also finish.
            if (!ps.IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    if (gamePool.IsSpawned(transform))
                        gamePool.Despawn(transform);
                    else
                        gameObject.SetActive(false);
                }
                else
                    Destroy(gameObject);

                // The coroutine stops here, and a later re-enable starts a new one.
                break;
            }
        }
    }
}

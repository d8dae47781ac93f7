/*
 * Component whose only member is a reference to the isometric level spawner.
 */
using UnityEngine;

public class BelviriaIsometricMgr : BelviriaMonoBehaviour {
    public BelviriaIsometricLevelSpawner levelSpawner;
}

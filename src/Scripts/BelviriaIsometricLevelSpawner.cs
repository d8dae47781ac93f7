/*
 * Holds the inspector-set grass and wall tile prefabs plus the level and tile dimensions.
 */
using UnityEngine;

public class BelviriaIsometricLevelSpawner : MonoBehaviour {
    public BelviriaIsometricTile grassTile, wallTile;
    public Vector3 levelSize = new Vector3(10, 10, 15);
    public Vector3 tileSize = new Vector3(1f, 1f, 0.68f);
}

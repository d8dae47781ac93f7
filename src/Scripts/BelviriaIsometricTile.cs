/*
 * Empty component type that declares no members beyond MonoBehaviour.
 */
using UnityEngine;

public class BelviriaIsometricTile : MonoBehaviour {
}

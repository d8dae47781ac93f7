/*
 * Static helpers that convert positions between isometric and Cartesian space, map positions to
 * and from square tile grid coordinates, and turn an IsoDirection into a unit vector. They keep no
 * state, so they can be called in any order.
 */
using UnityEngine;

public class BelviriaIsometricTools : MonoBehaviour {

    #region Cartesian Coordinates

    /// <summary>
    /// Inverse of CartesianToIso when z is 0, and z is dropped: iso (2,1) gives x = (2+2)/2 = 2 and
    /// y = (2-2)/2 = 0.
    /// </summary>
    public static Vector3 IsoToCartesian(Vector3 pos) {
        Vector3 objectPos = Vector3.zero;
        objectPos.x = ((2 * pos.y) + pos.x) / 2;
        objectPos.y = ((2 * pos.y) - pos.x) / 2;
        return objectPos;
    }

    /// <summary>
    /// Height is added to the iso y, so z lifts a point up the screen: Cartesian (2,0,0) gives
    /// (2,1), and (2,0,1) gives (2,2).
    /// </summary>
    public static Vector3 CartesianToIso(Vector3 pos) {
        Vector3 objectPos = Vector3.zero;
        objectPos.x = pos.x - pos.y;
        objectPos.y = (pos.x + pos.y) / 2;
        objectPos.y += pos.z;
        return objectPos;
    }

    //Returns a square tile location for a given position
    public static Vector3 GetTileCoords(Vector3 pos, float tileSize) {
        Vector3 coord = Vector3.zero;
        // Floor rather than a cast, so negative positions land in the lower tile: -0.5 with tile
        // size 1 gives -1, not 0. z stays 0.
        coord.x = Mathf.Floor(pos.x / tileSize);
        coord.y = Mathf.Floor(pos.y / tileSize);
        return coord;
    }

    //Gets the position of a tile from a given coordinate
    public static Vector3 GetPositionFromTileCoords(int row, int col, float tileSize) {
        Vector3 position = Vector3.zero;
        // Columns map to x and rows to y, the reverse of the parameter order.
        position.x = col * tileSize;
        position.y = row * tileSize;
        return position;
    }

    #endregion

    /// <summary>
    /// The four compass values map to the x/y axes and Up/Down map to z. Any other value yields
    /// Vector3.zero.
    /// </summary>
    public static Vector3 VectorToIsoDirection(IsoDirection dir) {
        if(dir == IsoDirection.North)
            return Vector3.right;
        if(dir == IsoDirection.East)
            return Vector3.down;
        if(dir == IsoDirection.South)
            return Vector3.left;
        if(dir == IsoDirection.West)
            return Vector3.up;

        if(dir == IsoDirection.Up)
            return Vector3.forward;
        if(dir == IsoDirection.Down)
            return Vector3.back;

        return Vector3.zero;
    }
}

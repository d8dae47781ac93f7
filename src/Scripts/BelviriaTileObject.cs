/*
 * Object placed on a grid cell, tracking its id, index and row/column. InitTileObject sets the
 * item sprite, and Reset sets row and column to -1 and stops its transform tweens.
 */
using DG.Tweening;
using UnityEngine;

public class BelviriaTileObject : MonoBehaviour {
    public int tileID;
    public int tileIndex;
    public int tileRow;
    public int tileCol;
    public Transform graphic;
    public SpriteRenderer sprite;

    public virtual void InitTileObject(SOTilePack tilePack) {
        if(tilePack == null)
            return;

        // Only OBJECT_ITEM gets a sprite here. Other ids keep the prefab's sprite.
        if(tileID == BelviriaPlatformMgr.OBJECT_ITEM) {
            sprite.sprite = tilePack.itemObjectSprite;
        }
    }

    public virtual void Reset() {
        tileRow = -1;
        tileCol = -1;

        transform.DOKill(false);
    }



}

/*
 * Grid tile component. It stores its id, index and row/column, picks its base and overlay sprites
 * from a tile pack by id, sorts its sprite layers by height, and on DropTile fades, sinks and
 * shrinks before handing itself to the platform manager for despawn. Reset kills running tweens
 * and restores colour and scale, so a tile can be reused after DropTile.
 */
using DG.Tweening;
using UnityEngine;

public class BelviriaPlatformTile : MonoBehaviour {
    public int tileID;
    public int tileIndex;
    public int tileRow;
    public int tileCol;
    public Transform center;

    public SpriteRenderer sprite;
    public SpriteRenderer additionalSprite;
    public SpriteRenderer additionalSprite2;

    /// <summary>
    /// A null pack leaves the sprites untouched. The base is the wall, solid or ground sprite.
    /// Arrow, portal, bridge and hole ids add an overlay on a ground base, while the solid-arrow
    /// and magnet ids add one on a solid base. Unknown ids get ground only. The overlay branches
    /// assume additionalSprite is assigned.
    /// </summary>
    public virtual void InitTile(SOTilePack tilePack) {
        if(tilePack == null)
            return;

        if(tileID == BelviriaPlatformMgr.TILE_WALL) {
            sprite.sprite = tilePack.wallTileSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_SOLID) {
            sprite.sprite = tilePack.solidTileSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_ARROW_LEFT) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.leftArrowSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_ARROW_UP) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.upArrowSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_ARROW_RIGHT) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.rightArrowSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_ARROW_DOWN) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.downArrowSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_PORTAL) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.portalSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_BRIDGE_VERTICAL) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.bridgeVerticalSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_BRIDGE_HORIZONTAL) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.bridgeHorizontalSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_HOLE) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.holeSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_SOLID_ARROW_LEFT) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.leftArrowSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_SOLID_ARROW_UP) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.upArrowSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_SOLID_ARROW_RIGHT) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.rightArrowSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_SOLID_ARROW_DOWN) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.downArrowSprite;
        } else if(tileID == BelviriaPlatformMgr.TILE_MAGNET) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.magnetSprite;
        } else {
            sprite.sprite = tilePack.groundTileSprite;
        }
    }

    /// <summary>
    /// Higher tiles draw behind lower ones: y = 2.4 gives order -2 and y = -3.6 gives 4. The
    /// overlays share the base order.
    /// </summary>
    public void SetZOrder(float yPos) {
        sprite.sortingOrder = -(Mathf.RoundToInt(yPos));

        if(additionalSprite != null) {
            additionalSprite.sortingOrder = sprite.sortingOrder;
        }

        if(additionalSprite2 != null) {
            additionalSprite2.sortingOrder = sprite.sortingOrder;
        }
    }

    /// <summary>
    /// Only the transform's and base sprite's tweens are killed. The overlays only have their
    /// colour set back to white.
    /// </summary>
    public virtual void Reset() {
        transform.DOKill(false);
        sprite.DOKill(false);

        sprite.color = Color.white;
        transform.localScale = Vector3.one;

        if(additionalSprite != null) {
            additionalSprite.color = Color.white;
        }

        if(additionalSprite2 != null) {
            additionalSprite2.color = Color.white;
        }
    }

    /// <summary>
    /// The id becomes TILE_WALL at once, before the animation ends. The fade and shrink take 0.5 s,
    /// and the 3-unit drop takes 0.52 s and triggers Despawn.
    /// </summary>
    public virtual void DropTile() {
        tileID = BelviriaPlatformMgr.TILE_WALL;

        
        sprite.DOFade(0, .5f);
        if(additionalSprite != null) {   
            additionalSprite.DOFade(0, .5f);
        }

        if(additionalSprite2 != null) {
            additionalSprite2.DOFade(0, .5f);
        }

        transform.DOLocalMoveY(transform.localPosition.y - 3f, .52f).OnComplete(Despawn);
        transform.DOScale(.5f, .5f);
    }

    /// <summary>
    /// Returns the tile through the game manager's platform manager.
    /// </summary>
    void Despawn() {
        BelviriaGameMgr.core.platformMgr.DespawnTile(this);
    }
}

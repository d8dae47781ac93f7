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

    public virtual void InitTile(SOTilePack tilePack) {
        if(tilePack == null)
            return;

        if(tileID == 0) {
            sprite.sprite = tilePack.wallTileSprite;
        } else if(tileID == 2) {
            sprite.sprite = tilePack.solidTileSprite;
        } else if(tileID == 4) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.leftArrowSprite;
        } else if(tileID == 5) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.upArrowSprite;
        } else if(tileID == 6) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.rightArrowSprite;
        } else if(tileID == 7) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.downArrowSprite;
        } else if(tileID == 8) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.portalSprite;
        } else if(tileID == 9) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.bridgeVerticalSprite;
        } else if(tileID == 10) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.bridgeHorizontalSprite;
        } else if(tileID == 3) {
            sprite.sprite = tilePack.groundTileSprite;
            additionalSprite.sprite = tilePack.holeSprite;
        } else if(tileID == 11) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.leftArrowSprite;
        } else if(tileID == 12) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.upArrowSprite;
        } else if(tileID == 13) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.rightArrowSprite;
        } else if(tileID == 14) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.downArrowSprite;
        } else if(tileID == 15) {
            sprite.sprite = tilePack.solidTileSprite;
            additionalSprite.sprite = tilePack.magnetSprite;
        } else {
            sprite.sprite = tilePack.groundTileSprite;
        }
    }

    public void SetZOrder(float yPos) {
        sprite.sortingOrder = -(Mathf.RoundToInt(yPos));

        if(additionalSprite != null) {
            additionalSprite.sortingOrder = sprite.sortingOrder;
        }

        if(additionalSprite2 != null) {
            additionalSprite2.sortingOrder = sprite.sortingOrder;
        }
    }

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

    public virtual void DropTile() {
        tileID = 0;

        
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

    void Despawn() {
        BelviriaGameMgr.core.platformMgr.DespawnTile(this);
    }
}

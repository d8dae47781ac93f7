/*
 * Unit that hops between tiles with DOTween, falls and despawns into the "Game" spawn pool, and
 * carries a pooled confused effect that follows above it. MoveTo sets IsMoving, flips facing for
 * left/right moves and tweens up to a raised midpoint. JumpDown then lands on the tile and calls
 * the stored callback once the squash tween ends. IsMoving is cleared only by StopMoving or
 * ResetParameter, so callers end a move themselves.
 */
using PathologicalGames;
using DG.Tweening;
using UnityEngine;

public class BelviriaUnit : MonoBehaviour {

    public bool IsMoving;
    public bool IsFalling;
    public int curMoveDirection = 0;
    TweenCallback<BelviriaUnit> curMoveCallback;
    Vector3 curMoveTargetPos;
    protected SpawnPool gamePool;
    public BelviriaPlatformTile curPlacedTile;

    public BelviriaTileObject pendingItemObject;

    public bool IsConfused;
    public Transform confusedTransform;

    void Awake() {
        if(gamePool == null) {
            // Looked up by name, so a pool called "Game" must exist when the unit awakes.
            gamePool = PoolManager.Pools["Game"];
        }
    }

    public void SetRenderer(string id) {
    }

    /// <summary>
    /// Returns the confused effect to the pool so it does not outlive the unit.
    /// </summary>
    void OnDisable() {
        if(confusedTransform != null) {
            if(gamePool.IsSpawned(confusedTransform))
                gamePool.Despawn(confusedTransform);

            confusedTransform = null;
        }
    }

    public void SetConfused(bool cond) {
        IsConfused = cond;

        if(IsConfused) {
            if(confusedTransform == null) {
                // Spawned only if none is attached, so repeated calls do not stack effects.
                confusedTransform = gamePool.Spawn(BelviriaResource.instance.confusedEffect);
            }
        } else if(confusedTransform != null) {
            if(gamePool.IsSpawned(confusedTransform))
                gamePool.Despawn(confusedTransform);

            confusedTransform = null;
        }
    }

    public void SetMoveDirection(int dir) {
        curMoveDirection = dir;
    }

    public void ResetParameter() {
        IsMoving = false;
        IsFalling = false;

        GetComponent<BelviriaUnitRenderer>().Reset();

    }

    public void MoveTo(BelviriaPlatformTile tile, TweenCallback<BelviriaUnit> callback) {
        IsMoving = true;
        curMoveCallback = callback;

        // Right moves set scale.x to -1 and left moves set it to 1. Other directions keep the
        // current facing.
        if(curMoveDirection == BelviriaPlatformMgr.DIR_RIGHT) {
            if(transform.localScale.x != -1) {
                Vector3 scale = transform.localScale;
                scale.x = -1;
                transform.localScale = scale;
            }
        } else if(curMoveDirection == BelviriaPlatformMgr.DIR_LEFT) {
            if(transform.localScale.x != 1) {
                Vector3 scale = transform.localScale;
                scale.x = 1;
                transform.localScale = scale;
            }
        }

        // The target is the tile plus its center's local offset. z is set to the tile's y - 0.7,
        // so a tile at y = 2 gives z = 1.3.
        curMoveTargetPos = tile.transform.position + tile.center.localPosition;
        curMoveTargetPos.z = tile.transform.position.y - 0.7f;
        // Apex halfway along the path and 0.9 higher: moving from (0,0) to (2,1) peaks at (1,1.4).
        Vector3 jumpUpPos = transform.position + ((curMoveTargetPos - transform.position) * 0.5f);
        jumpUpPos.y += 0.9f;

        // Stretched to 1.4 on the way up, and JumpDown restores it to 1.
        transform.DOScaleY(1.4f, .1f);
        transform.DOMove(jumpUpPos, .1f).OnComplete(JumpDown);

    }

    /// <summary>
    /// Same drop as a falling tile: 3 units down in 0.52 s, half scale and a 0.5 s fade, then
    /// Despawn.
    /// </summary>
    public void Falling() {
        IsFalling = true;

        transform.DOLocalMoveY(transform.localPosition.y - 3f, .52f).OnComplete(Despawn);
        transform.DOScale(.5f, .5f);
        GetComponent<BelviriaUnitRenderer>().FadeOut(0.5f);

        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySE(BelviriaResource.instance.fallSfx);
        }
    }

    void Despawn() {
        // IsSpawned checks keep a second Despawn or OnDisable from returning the same transform
        // twice.
        if(gamePool.IsSpawned(transform))
            gamePool.Despawn(transform);

        if(confusedTransform != null) {
            if(gamePool.IsSpawned(confusedTransform))
                gamePool.Despawn(confusedTransform);

            confusedTransform = null;
        }
    }

    void JumpDown() {
        // The callback fires after the 0.12 s unsquash, by which time the 0.1 s landing move has
        // finished. It must be non-null.
        transform.DOScaleY(1f, .12f).OnComplete(delegate() {
            curMoveCallback(this);
        });
        transform.DOMove(curMoveTargetPos, .1f);
    }

    public void StopMoving() {
        IsMoving = false;
    }

    void Update() {
        if(confusedTransform != null) {
            Vector3 pos = transform.position;
            pos.y += 0.3f;

            // Each frame the effect is kept 0.3 above the unit with a fixed rotation.
            confusedTransform.eulerAngles = new Vector3(270, 0, 0);
            confusedTransform.position = pos;
        }
    }
}

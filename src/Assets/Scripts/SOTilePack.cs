/*
 * Asset holding the sprites for one visual tile set, identified by packID. It covers ground, wall,
 * solid, arrows for four directions, hole, portal, two bridge orientations, magnet, an item sprite
 * and the unitObject tile object.
 */
using UnityEngine;


public class SOTilePack : ScriptableObject
{
    public string             packID;
    public BelviriaTileObject     unitObject;
    public Sprite             itemObjectSprite;
    public Sprite             groundTileSprite;
    public Sprite             wallTileSprite;
    public Sprite             solidTileSprite;
    public Sprite             leftArrowSprite;
    public Sprite             upArrowSprite;
    public Sprite             rightArrowSprite;
    public Sprite             downArrowSprite;
    public Sprite             holeSprite;
    public Sprite             portalSprite;
    public Sprite             bridgeHorizontalSprite;
    public Sprite             bridgeVerticalSprite;
    public Sprite             magnetSprite;
}

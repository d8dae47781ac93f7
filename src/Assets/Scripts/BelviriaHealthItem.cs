/*
 * Holds the image of one health slot, swapped between the full and empty sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaHealthItem : MonoBehaviour
{
	public Image sprite;
	
	
	public void SetSprite(Sprite _sprite)
	{
		sprite.sprite = _sprite;
	}
}

/*
 * A card back skin asset that exposes one inspector-assigned sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CardBackSkin", menuName = "Solitaire/Skin Card Back")]
public class SkinCardBack : ScriptableObject
{
	[SerializeField]
	private	Sprite		mSprite;

	public Sprite	sprite => mSprite;
}

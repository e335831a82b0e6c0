/*
 * A preview tile for a card face skin that shows five spade cards from the skin. The outline image
 * is both the selection marker and the click target.
 */
using Assets.Scripts;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIFacesSet : MonoBehaviour
{
	[SerializeField]
	private	Image		imageAce;
	[SerializeField]
	private	Image		imageKing;
	[SerializeField]
	private	Image		imageQueen;
	[SerializeField]
	private	Image		imageJack;
	[SerializeField]
	private	Image		image10;
	[SerializeField]
	private	Image		imageOutline;

	public	bool		selected
	{
		// Fades the outline in or out over 0.2 seconds to show whether this face is selected.
		set => imageOutline.DOFade(value ? 1 : 0, 0.2f);
	}

	public	void Setup(SkinCardFace skin, UnityAction onClick)
	{
		// Uses the spade ace, king, queen, jack and ten; a null sprite from GetFace makes the
		// image fall back to its own sprite.
		imageAce.overrideSprite 	= skin.GetFace(Card.Suit.Spade, Card.Rank.Ace);
		imageKing.overrideSprite 	= skin.GetFace(Card.Suit.Spade, Card.Rank.King);
		imageQueen.overrideSprite 	= skin.GetFace(Card.Suit.Spade, Card.Rank.Queen);
		imageJack.overrideSprite 	= skin.GetFace(Card.Suit.Spade, Card.Rank.Jack);
		image10.overrideSprite 		= skin.GetFace(Card.Suit.Spade, Card.Rank.Ten);
		// The outline receives the clicks, so it must lie over the card images; each Setup call
		// adds one more listener.
		imageOutline.raycastTarget 	= true;
		(imageOutline.GetComponent<Button>() ?? imageOutline.gameObject.AddComponent<Button>())
			.onClick.AddListener(onClick);
	}
}

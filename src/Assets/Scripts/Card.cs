/*
 * Shows one playing card: Create builds it face down from the Card resource, SetPile reparents it
 * under a pile and finds the shared GameplayManager, and Open and Close flip which image is
 * visible. Opens made by the user are reported to GameplayManager, and skin changes raised by
 * ApplicationRoot reapply the sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
	public class Card : MonoBehaviour
	{
		/// <summary>
		/// Shared by every card and looked up from the parents of the first card put on a pile.
		/// </summary>
		private static GameplayManager gameplayManager;

		public enum Suit
		{
			Diamond,
			Heart,
			Spade,
			Club
		}

		public enum Rank
		{
			Ace = 1, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King
		}

		[SerializeField]
		private Image imageFront;

		[SerializeField]
		private Image imageBack;

		[SerializeField]
		private RectTransform m_Content;

		[SerializeField]
		private Image imageHighlight;

		private Pile currentPile;

		private string code;

		public static Card Create(Suit suit, Rank rank)
		{
			Card card = Instantiate(Resources.Load<Card>("Card"));
			card.suit = suit;
			card.rank = rank;
			card.imageBack.gameObject.SetActive(true);
			card.imageFront.gameObject.SetActive(false);
			// Numeric code from the enum values, e.g. Heart Queen gives "1_12".
			card.code = ((int)suit) + "_" + (int)rank;
			return card;
		}

		public bool opened { get; private set; }

		public Suit suit { get; private set; }

		public Rank rank { get; private set; }

		public bool isRed => suit == Suit.Diamond || suit == Suit.Heart;

		public RectTransform contentRectTransform => m_Content;

		public Image HighLight => imageHighlight;

		public void Open(bool openedByUser = true)
		{
			if (opened)
			{
				return;
			}

			opened = true;
			imageBack.gameObject.SetActive(!opened);
			imageFront.gameObject.SetActive(opened);
			// Passing false flips only the images and skips CardOpened.
			if (!openedByUser)
			{
				return;
			}

			gameplayManager.CardOpened(this, currentPile);
		}

		public void Close()
		{
			if (!opened)
			{
				return;
			}

			opened = false;
			imageBack.gameObject.SetActive(!opened);
			imageFront.gameObject.SetActive(opened);
		}

		public void SetPile(Pile pile)
		{
			currentPile = pile;
			transform.SetParent(pile.transform);
			// The parent lookup runs only while the static field is still null.
			gameplayManager = gameplayManager != null ? gameplayManager : GetComponentInParent<GameplayManager>();
		}

		public string GetCode()
		{
			return code;
		}

		public void Reset()
		{
			// opened is cleared directly rather than through Close, and the content is moved back
			// under the card before the object is deactivated.
			opened = false;
			transform.localEulerAngles = Vector3.zero;
			contentRectTransform.SetParent(transform);
			contentRectTransform.localEulerAngles = Vector3.zero;
			contentRectTransform.localPosition = Vector3.zero;
			imageBack.gameObject.SetActive(!opened);
			imageFront.gameObject.SetActive(opened);
			gameObject.SetActive(false);
		}

		private void Awake()
		{
			// Subscribed in Awake so each later skin change reapplies both sprites.
			ApplicationRoot.instance.eventSkinChanged += RefreshSkin;
		}

		private void Start()
		{
			// The GameObject name uses enum names, e.g. "Heart_Queen".
			name = string.Format("{0}_{1}", suit, rank);
			RefreshSkin();
		}

		private void RefreshSkin()
		{
			imageBack.overrideSprite = ProfileStorage.skinBack.sprite;
			imageFront.overrideSprite = ProfileStorage.skinFace.GetFace(suit, rank);
		}
	}
}

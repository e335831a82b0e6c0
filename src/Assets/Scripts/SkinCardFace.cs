/*
 * A ScriptableObject asset holding one sprite per card of a 52-card deck, assigned in the
 * inspector and grouped by suit. GetFace turns a suit and rank pair into the matching sprite
 * through a nested switch. ProfileStorage loads this asset by name from the Resources "Faces/"
 * folder, and UIFacesSet calls GetFace to draw its preview tiles. An unassigned field makes
 * GetFace return null for that card instead of failing. An enum value outside the listed cases
 * throws.
 */
using System;

using UnityEngine;

namespace Assets.Scripts
{
	/// <summary>
	/// Adds a Create menu entry so that new face sets can be made as assets; each asset's name is
	/// what ProfileStorage saves and reloads.
	/// </summary>
	[CreateAssetMenu(fileName = "CardFaceSkin", menuName = "Solitaire/Skin Card Face")]
	public class SkinCardFace : ScriptableObject
	{
		/// <summary>
		/// The thirteen fields under each header must all be filled for a complete deck; any one
		/// left empty yields a null sprite for that card only.
		/// </summary>
		[Header("Diamond")]
		[SerializeField]
		private	Sprite		diamondTwo;
		[SerializeField]
		private	Sprite		diamondThree;
		[SerializeField]
		private	Sprite		diamondFour;
		[SerializeField]
		private	Sprite		diamondFive;
		[SerializeField]
		private	Sprite		diamondSix;
		[SerializeField]
		private	Sprite		diamondSeven;
		[SerializeField]
		private	Sprite		diamondEight;
		[SerializeField]
		private	Sprite		diamondNine;
		[SerializeField]
		private	Sprite		diamondTen;
		[SerializeField]
		private	Sprite		diamondJack;
		[SerializeField]
		private	Sprite		diamondQueen;
		[SerializeField]
		private	Sprite		diamondKing;
		[SerializeField]
		private	Sprite		diamondAce;

		[Header("Heart")]
		[SerializeField]
		private	Sprite		heartTwo;
		[SerializeField]
		private	Sprite		heartThree;
		[SerializeField]
		private	Sprite		heartFour;
		[SerializeField]
		private	Sprite		heartFive;
		[SerializeField]
		private	Sprite		heartSix;
		[SerializeField]
		private	Sprite		heartSeven;
		[SerializeField]
		private	Sprite		heartEight;
		[SerializeField]
		private	Sprite		heartNine;
		[SerializeField]
		private	Sprite		heartTen;
		[SerializeField]
		private	Sprite		heartJack;
		[SerializeField]
		private	Sprite		heartQueen;
		[SerializeField]
		private	Sprite		heartKing;
		[SerializeField]
		private	Sprite		heartAce;

		[Header("Spade")]
		[SerializeField]
		private	Sprite		spadeTwo;
		[SerializeField]
		private	Sprite		spadeThree;
		[SerializeField]
		private	Sprite		spadeFour;
		[SerializeField]
		private	Sprite		spadeFive;
		[SerializeField]
		private	Sprite		spadeSix;
		[SerializeField]
		private	Sprite		spadeSeven;
		[SerializeField]
		private	Sprite		spadeEight;
		[SerializeField]
		private	Sprite		spadeNine;
		[SerializeField]
		private	Sprite		spadeTen;
		[SerializeField]
		private	Sprite		spadeJack;
		[SerializeField]
		private	Sprite		spadeQueen;
		[SerializeField]
		private	Sprite		spadeKing;
		[SerializeField]
		private	Sprite		spadeAce;

		[Header("Club")]
		[SerializeField]
		private	Sprite		clubTwo;
		[SerializeField]
		private	Sprite		clubThree;
		[SerializeField]
		private	Sprite		clubFour;
		[SerializeField]
		private	Sprite		clubFive;
		[SerializeField]
		private	Sprite		clubSix;
		[SerializeField]
		private	Sprite		clubSeven;
		[SerializeField]
		private	Sprite		clubEight;
		[SerializeField]
		private	Sprite		clubNine;
		[SerializeField]
		private	Sprite		clubTen;
		[SerializeField]
		private	Sprite		clubJack;
		[SerializeField]
		private	Sprite		clubQueen;
		[SerializeField]
		private	Sprite		clubKing;
		[SerializeField]
		private	Sprite		clubAce;

		/// <summary>
		/// Selects the suit first and then the rank, so each of the four inner switches covers the
		/// same thirteen ranks and differs only in which field it reads. For example, Spade and
		/// Queen returns spadeQueen. Ace is matched first, but the order of cases has no effect on
		/// the result because each case returns at once.
		/// </summary>
		public Sprite GetFace(Card.Suit suit, Card.Rank rank)
		{
			switch (suit)
			{
				case Card.Suit.Diamond:
				switch (rank)
				{
					case Card.Rank.Ace:		return diamondAce;
					case Card.Rank.Two:		return diamondTwo;
					case Card.Rank.Three:	return diamondThree;
					case Card.Rank.Four:	return diamondFour;
					case Card.Rank.Five:	return diamondFive;
					case Card.Rank.Six:		return diamondSix;
					case Card.Rank.Seven:	return diamondSeven;
					case Card.Rank.Eight:	return diamondEight;
					case Card.Rank.Nine:	return diamondNine;
					case Card.Rank.Ten:		return diamondTen;
					case Card.Rank.Jack:	return diamondJack;
					case Card.Rank.Queen:	return diamondQueen;
					case Card.Rank.King:	return diamondKing;
					
					// Reached only for a Card.Rank value that has no case here, such as a value
					// cast from an out-of-range integer; it reports the rank argument and its
					// value.
					default:
						throw new ArgumentOutOfRangeException(nameof(rank), rank, null);
				}

					case Card.Suit.Heart:
				switch (rank)
				{
					case Card.Rank.Ace:		return heartAce;
					case Card.Rank.Two:		return heartTwo;
					case Card.Rank.Three:	return heartThree;
					case Card.Rank.Four:	return heartFour;
					case Card.Rank.Five:	return heartFive;
					case Card.Rank.Six:		return heartSix;
					case Card.Rank.Seven:	return heartSeven;
					case Card.Rank.Eight:	return heartEight;
					case Card.Rank.Nine:	return heartNine;
					case Card.Rank.Ten:		return heartTen;
					case Card.Rank.Jack:	return heartJack;
					case Card.Rank.Queen:	return heartQueen;
					case Card.Rank.King:	return heartKing;
					
					default:
						throw new ArgumentOutOfRangeException(nameof(rank), rank, null);
				}

					case Card.Suit.Spade:
				switch (rank)
				{
					case Card.Rank.Ace:		return spadeAce;
					case Card.Rank.Two:		return spadeTwo;
					case Card.Rank.Three:	return spadeThree;
					case Card.Rank.Four:	return spadeFour;
					case Card.Rank.Five:	return spadeFive;
					case Card.Rank.Six:		return spadeSix;
					case Card.Rank.Seven:	return spadeSeven;
					case Card.Rank.Eight:	return spadeEight;
					case Card.Rank.Nine:	return spadeNine;
					case Card.Rank.Ten:		return spadeTen;
					case Card.Rank.Jack:	return spadeJack;
					case Card.Rank.Queen:	return spadeQueen;
					case Card.Rank.King:	return spadeKing;

					default:
						throw new ArgumentOutOfRangeException(nameof(rank), rank, null);
				}

					case Card.Suit.Club:
				switch (rank)
				{
					case Card.Rank.Ace:		return clubAce;
					case Card.Rank.Two:		return clubTwo;
					case Card.Rank.Three:	return clubThree;
					case Card.Rank.Four:	return clubFour;
					case Card.Rank.Five:	return clubFive;
					case Card.Rank.Six:		return clubSix;
					case Card.Rank.Seven:	return clubSeven;
					case Card.Rank.Eight:	return clubEight;
					case Card.Rank.Nine:	return clubNine;
					case Card.Rank.Ten:		return clubTen;
					case Card.Rank.Jack:	return clubJack;
					case Card.Rank.Queen:	return clubQueen;
					case Card.Rank.King:	return clubKing;

					default:
						throw new ArgumentOutOfRangeException(nameof(rank), rank, null);
				}

				// Reached only for a suit outside the four handled ones, so a new suit added to
				// Card.Suit needs its own field group and case here or every lookup for it will
				// throw.
				default:
					throw new ArgumentOutOfRangeException(nameof(suit), suit, null);
			}
		}
	}
}

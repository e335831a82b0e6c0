/// <summary>
/// Lists the sounds the game plays, from music through card moves to win effects.
/// </summary>
public enum EnumSound
{
	Music,
	Click,
	GameStart,
	CardPicked,
	CardPlaced,
	CardPlacedFoundataion,
	CardDropped,
	CardAutoplaced,
	DeckTapped,
	DeckReset,
	AutocompleteLoop,
	WinLoop,
	CongratulationScreen
}

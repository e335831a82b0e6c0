/*
 * A background skin asset holding one sprite and two persistent flags. Each flag's key includes
 * the asset name; for example, a skin named "Default" uses "SkinBackground.Default_used".
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BackgroundSkin", menuName = "Solitaire/Skin Background")]
public class SkinBackground : ScriptableObject
{
	private	const	string		KEY_USED 		= nameof(SkinBackground) + ".{0}_used";
	private	const	string		KEY_PRESENTED 	= nameof(SkinBackground) + ".{0}_presented";

	[SerializeField]
	private	Sprite				mSprite;

	public Sprite	sprite => mSprite;

	public bool 	wasUsed
	{
		// The flag is true only when the key exists; the stored 0 is never read.
		get	=> DataStorage.HasKey(string.Format(KEY_USED, name));
		set
		{
			// Setting false does nothing, so once a flag is set it cannot be cleared here.
			if (!value)
				return;

			DataStorage.SetInt(string.Format(KEY_USED, name), 0);
			DataStorage.Save();
		}
	}

	public bool 	wasPresented
	{
		get	=> DataStorage.HasKey(string.Format(KEY_PRESENTED, name));
		set
		{
			if (!value)
				return;

			DataStorage.SetInt(string.Format(KEY_PRESENTED, name), 0);
			DataStorage.Save();
		}
	}
}

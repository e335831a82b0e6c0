/*
 * A click sound handler that builds its sound id from the chosen enum value.
 */
using GaltaNo.Sound;

using UnityEngine;

public class SoundHandlerClick : GaltaNo.Sound.SoundHandlerClick
{
	[SerializeField]
	private	EnumSound	sound;

	/// <summary>
	/// Must match the id format used by Sounds.GetId so that the clip is found.
	/// </summary>
	protected override string	soundID => "EnumSound/" + sound;
}

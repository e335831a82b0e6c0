/*
 * Registers every EnumSound clip with SoundManager under an id of the form "EnumSound/" plus the
 * value's name, and plays or stops clips by that same id.
 */
using GaltaNo.Sound;

using System;

using UnityEngine;

public static class Sounds
{
	static Sounds()
	{
		// Runs once on first use; each enum value needs a clip at the same Resources path, and a
		// missing clip is logged and skipped.
		foreach (var sound in (EnumSound[])Enum.GetValues(typeof(EnumSound)))
		{
			var		id 		= GetId(sound);
			var		clip 	= Resources.Load<AudioClip>(id);

			if (clip == null)
			{
				Debug.LogWarning("Sound(" + id + ") not found in Resources");
				continue;
			}

			SoundManager.AddSound(id, clip, false);
		}
	}

	public static void Play(EnumSound sound, bool loop = false)
	{
		SoundManager.PlaySound(GetId(sound), loop);
	}

	public static void Stop(EnumSound sound)
	{
		SoundManager.StopSound(GetId(sound));
	}

	private static string GetId(EnumSound sound)
	{
		return "EnumSound/" + sound;
	}
}

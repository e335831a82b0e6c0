using System;
using System.Collections.Generic;
using UnityEngine;

namespace GaltaNo.Localization
{
	/// <summary>
	/// A table of texts by key, kept as an asset (LocaleDefault in Resources).
	/// </summary>
	public class LocaleAsset : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public string key;
			public string value;
		}

		/// <summary>
		/// The entries turned into a lookup; a key listed twice keeps its last value.
		/// </summary>
		public class Locale : ILocale
		{
			private readonly Dictionary<string, string> values = new Dictionary<string, string>();

			public Locale(Entry[] entries)
			{
				foreach (Entry entry in entries)
					values[entry.key] = entry.value;
			}

			public bool Has(string key)
			{
				return values.ContainsKey(key);
			}

			public bool TryToGet(string key, out string result)
			{
				return values.TryGetValue(key, out result);
			}
		}

		[SerializeField] private Entry[] entries;

		public Locale GetLocale()
		{
			return new Locale(entries);
		}
	}
}

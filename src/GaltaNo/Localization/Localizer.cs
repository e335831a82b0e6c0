using System.Collections.Generic;

namespace GaltaNo.Localization
{
	/// <summary>
	/// Looks texts up in the added locales, the latest added first. A key that no locale has is
	/// returned as it is.
	/// </summary>
	public static class Localizer
	{
		private static readonly List<ILocale> locales = new List<ILocale>();

		public static void AddLocale(ILocale locale)
		{
			locales.Insert(0, locale);
		}

		public static string Get(string key)
		{
			string result;
			foreach (ILocale locale in locales)
			{
				if (locale.TryToGet(key, out result))
					return result;
			}

			return key;
		}
	}
}

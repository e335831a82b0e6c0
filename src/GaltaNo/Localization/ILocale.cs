/*
 * Contract for looking up localized strings: Has checks a key, and TryToGet returns the string
 * through an out parameter.
 */
namespace GaltaNo.Localization
{
	public interface ILocale 
	{
		bool Has(string key);
		bool TryToGet(string key, out string result);
	}
}

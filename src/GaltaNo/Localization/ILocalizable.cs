/*
 * Read-only pair made of a localization key and its localized value.
 */
namespace GaltaNo.Localization
{
    public interface ILocalizable
    {
        string key              { get; }
        string valueLocalized   { get; }
    }
}

/*
 * Gender values with explicit numbers, so each code stays the same if members are reordered.
 */
namespace GaltaNo
{
    public enum Gender
    {
        Male = 0,
        Female = 1,
        Unknown = 2
    }
}

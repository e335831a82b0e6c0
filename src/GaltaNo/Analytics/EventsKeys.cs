/*
 * Constant names for the basic analytics parameters: version, session time and time spent.
 */
namespace GaltaNo.Analytics
{
    public static class EventsKeys
    {
        //  basic
        public const string VERSION             = "version";
        public const string SESSION_TIME        = "sessionTime";
        public const string TIME_SPENT          = "timeSpent";
    }
}

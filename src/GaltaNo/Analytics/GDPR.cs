using System;

namespace GaltaNo.Analytics
{
    /// <summary>
    /// The player's consent to data collection, kept in DataStorage. FractionalMediaHelper sets it
    /// from the ad SDK's consent answer on every launch.
    /// </summary>
    public static class GDPR
    {
        public enum State
        {
            None,
            Accepted,
            Declined
        }

        private const string KEY_STATE = "GDPR.state";

        public static event Action<State> OnConsentStateChanged;

        /// <summary>
        /// Every set raises OnConsentStateChanged, also with an unchanged value, so each launch
        /// announces the consent again to the systems that subscribed since.
        /// </summary>
        public static State state
        {
            get { return (State) DataStorage.GetInt(KEY_STATE, (int) State.None); }
            set
            {
                DataStorage.SetInt(KEY_STATE, (int) value);
                DataStorage.Save();
                OnConsentStateChanged.InvokeSafe(value);
            }
        }
    }
}

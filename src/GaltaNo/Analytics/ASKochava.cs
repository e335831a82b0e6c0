/*
 * Connects the Kochava tracker as one of the analytics systems and turns its attribution data into
 * stored values and analytics parameters. The constructor configures and starts the tracker; Init
 * links the user id and creates a listener object whose Update hands a received attribution
 * message to SetAttribution. Every event sent first tries to resolve attribution from a stored
 * string and from the tracker, but SetAttribution does its work only once per install, when no
 * tracker id is stored yet.
 */
using System;
using System.Collections.Generic;
using Kochava;
using Newtonsoft.Json;
using UnityEngine;

namespace GaltaNo.Analytics
{
    public class ASKochava : IAnalyticsSystem
    {
        public const string SIGNAL_ATTRIBUITION_RECEIVED = "ATTRIBUITION_RECEIVED";
        public const string KEY_TRACKER_ID = "attribution_tracker_id";
        public const string KEY_NETWORK_ID = "attribution_network_id";
        public const string KEY_SITE_ID = "attribution_site_id";
        public const string TRACKER_ID_ORGANIC = "organic";
        public const string SITE_ID_DEFAULT = "default";

        private const string KEY_ATTRIBUTION = "attribution";
        private const string KEY_ATTRIBUTED = "attributed";
        private const string KEY_CAMPAIGN = "attribution_campaign";
        private const string KEY_NETWORK = "attribution_network";

        public ASKochava(string appId)
        {
            Tracker.Config.SetAppGuid(appId);
            Tracker.Config.SetLogLevel(DebugLogLevel.ONLY_ERROR);
            Tracker.Config.SetRetrieveAttribution(true);
            Tracker.Initialize();
        }

        public void Init(string userID, int sessionID)
        {
            Dictionary<string, string> identityLinkPayload = new Dictionary<string, string> {{"distinct_id", userID}};
            Tracker.SetIdentityLink(identityLinkPayload);

            KochavaListener listener = new GameObject("KochavaListener").AddComponent<KochavaListener>();
            UnityEngine.Object.DontDestroyOnLoad(listener.gameObject);
            listener.callback += SetAttribution;
        }

        public void AddParameter(string name, object value)
        {
        }

        /// <summary>
        /// Attribution is checked even for events of priority None, which are then not sent.
        /// </summary>
        public void SendEvent(string name, EnumPriority priority)
        {
            RequestAttribution();

            if (priority == EnumPriority.None)
            {
                return;
            }

            Tracker.SendEvent(name);
        }

        public void SendEvent(string name, IDictionary<string, object> data, EnumPriority priority)
        {
            RequestAttribution();

            if (priority == EnumPriority.None)
            {
                return;
            }

            // Event data is serialized with JsonFx, while attribution is parsed with Newtonsoft.
            Tracker.SendEvent(name, JsonFx.Json.JsonWriter.Serialize(data));
        }

        public void Flush()
        {
        }

        private void RequestAttribution()
        {
            // The stored attribution string is tried first; the tracker's value only has an effect
            // if that first call didn't get past the guards.
            SetAttribution(DataStorage.GetString(KEY_ATTRIBUTION, string.Empty));

            string attribution = Tracker.GetAttribution();
            if (!string.IsNullOrEmpty(attribution))
            {
                SetAttribution(attribution);
            }
        }

        private static void SetAttribution(string attributionData)
        {
            if (string.IsNullOrEmpty(attributionData))
            {
                return;
            }

            // Once the tracker id key exists, every later call returns here.
            if (DataStorage.HasKey(KEY_TRACKER_ID))
            {
                return;
            }

            bool attributedValue = false;

            // The organic defaults, including the tracker id that ends all later calls, are
            // written before parsing, so a parse failure still closes attribution for good.
            DataStorage.SetString(KEY_TRACKER_ID, TRACKER_ID_ORGANIC);
            DataStorage.SetString(KEY_SITE_ID, SITE_ID_DEFAULT);

            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                KochavaAttribution attribution =
                    JsonConvert.DeserializeObject<KochavaAttribution>(attributionData,
                        settings);

                if (attribution == null)
                {
                    // A null result is taken as an empty attribution, so the organic defaults are
                    // saved, and the attributed parameter and the signal are sent.
                    attribution = new KochavaAttribution();
                }

                // A tracker id counts as attributed when it's non-empty and not "default": "abc"
                // stores and reports the ids, while "" or "default" leaves the organic defaults in
                // place.
                attributedValue = !string.IsNullOrEmpty(attribution.trackerId) &&
                                  attribution.trackerId != SITE_ID_DEFAULT;
                if (attributedValue)
                {
                    Analytics.AddParameter(KEY_TRACKER_ID, attribution.trackerId);
                    DataStorage.SetString(KEY_TRACKER_ID, attribution.trackerId);
                    Analytics.AddParameter(KEY_NETWORK_ID, attribution.networkId);
                    DataStorage.SetString(KEY_NETWORK_ID, attribution.networkId);

                    // An empty or "default" site is stored and reported as an empty string.
                    string site = !string.IsNullOrEmpty(attribution.site) && attribution.site != SITE_ID_DEFAULT
                        ? attribution.site
                        : string.Empty;
                    Analytics.AddParameter(KEY_SITE_ID, site);
                    DataStorage.SetString(KEY_SITE_ID, site);

                    Analytics.AddParameter(KEY_NETWORK, attribution.network);
                    Analytics.AddParameter(KEY_CAMPAIGN, attribution.campaign);
                }
            }
            catch (Exception)
            {
                attributedValue = false;
            }

            // Reached on success and failure alike: storage is saved, the attributed flag is
            // reported, systems are flushed and the attribution signal goes out.
            DataStorage.Save();
            Analytics.AddParameter(KEY_ATTRIBUTED, attributedValue);
            Analytics.Flush();

            Dispatcher.SendSignal(SIGNAL_ATTRIBUITION_RECEIVED);
        }

        public class KochavaListener : MonoBehaviour
        {
            public event Action<string> callback;

            private string data;

            /// <summary>
            /// An empty message becomes "organic", which isn't JSON, so parsing throws and the
            /// install ends up unattributed with the organic defaults.
            /// </summary>
            public void KochavaAttributionListener(string msg)
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = TRACKER_ID_ORGANIC;
                }

                data = msg;
            }

            private void Update()
            {
                // Polled each frame until a message is stored; the callback then runs once and the
                // listener's object is destroyed.
                if (string.IsNullOrEmpty(data))
                {
                    return;
                }

                callback.InvokeSafe(data);

                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Field names map to the snake_case keys of the attribution JSON; unknown keys are
        /// ignored.
        /// </summary>
        private class KochavaAttribution
        {
            [JsonProperty("tracker_id")] public string trackerId;
            [JsonProperty("network_id")] public string networkId;
            [JsonProperty("network")] public string network;
            [JsonProperty("campaign")] public string campaign;
            [JsonProperty("site")] public string site;
        }
    }
}

/*
 * Sends custom events to Unity Analytics and mirrors GDPR consent into Unity's data privacy
 * opt-out settings. Init sets the user id, stores the session id and subscribes to consent
 * changes. Both SendEvent overloads drop the event unless consent is accepted and the priority is
 * not None, and they attach the session id.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Analytics.DataPrivacy;

namespace GaltaNo.Analytics
{
	public class ASUnityAnalytics : IAnalyticsSystem
	{
		private const string KEY_SESSION_ID = "sessionID";

		/// <summary>
		/// Built once in Init and reused for every event sent without data.
		/// </summary>
		private Dictionary<string, object> emptyData;
		private int sessionID;

		public void Init(string userID, int sessionID)
		{
			UnityEngine.Analytics.Analytics.SetUserId(userID);
			this.sessionID = sessionID;
			emptyData = new Dictionary<string, object> {{KEY_SESSION_ID, sessionID}};

			GDPR.OnConsentStateChanged += state =>
			{
				switch (state)
				{
					case GDPR.State.Accepted:
						OptOutStatus acceptedStatus = new OptOutStatus
						{
							deviceStatsEnabled = true,
							analyticsEnabled = true,
							limitUserTracking = false,
							optOut = false,
							performanceReportingEnabled = true
						};
						DPU.SetOptOutStatus(acceptedStatus);
						break;
					case GDPR.State.Declined:
						OptOutStatus declinedStatus = new OptOutStatus
						{
							deviceStatsEnabled = false,
							analyticsEnabled = false,
							limitUserTracking = true,
							optOut = true,
							performanceReportingEnabled = false
						};
						DPU.SetOptOutStatus(declinedStatus);
						break;
					// No consent decision yet, so the opt-out status is left as it is.
					case GDPR.State.None:
					   break;
					default:
						// Any state other than the three handled ones throws from inside the
						// consent event handler.
						throw new ArgumentOutOfRangeException(nameof(state), state, null);
				}
			};
		}
		
		/// <summary>
		/// Does nothing; parameters are not forwarded to Unity Analytics.
		/// </summary>
		public void AddParameter(string name, object value) { }
		
		public void SendEvent(string name, EnumPriority priority)
		{
			if (GDPR.state != GDPR.State.Accepted)
			{
				return;
			}
			
			if (priority == EnumPriority.None)
			{
				return;
			}
			
			UnityEngine.Analytics.Analytics.CustomEvent(name, emptyData);
		}

		public void SendEvent(string name, IDictionary<string, object> data, EnumPriority priority)
		{
			if (GDPR.state != GDPR.State.Accepted)
			{
				return;
			}
			
			if (priority == EnumPriority.None)
			{
				return;
			}
			
			// Writes into the caller's dictionary. Dictionary.Add throws if it already holds
			// "sessionID".
			data.Add(KEY_SESSION_ID, sessionID);
			UnityEngine.Analytics.Analytics.CustomEvent(name, data);
		}

		public void Flush() { }
	}
}

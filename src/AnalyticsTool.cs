/*
 * Starts analytics at most once. It supplies session and user id providers and connects Unity
 * Analytics and Mixpanel. It rebuilds Mixpanel's disabled-event list from a spreadsheet range now
 * and after each sheet load. Kochava is connected only when GDPR consent changes to Accepted.
 */
using System;
using GaltaNo;
using GaltaNo.Analytics;
using UnityEngine;

/// <summary>
/// Analytics tool.
/// </summary>
public static class AnalyticsTool
{
	/// <summary>
	/// Start only once.
	/// </summary>
	private static bool m_Started = false;

	/// <summary>
	/// Start 
	/// </summary>
	public static void Start()
	{
		if (m_Started)
			return;
		m_Started = true;

		Analytics.getSessionId = () => ApplicationValues.sessionId;
		Analytics.getUserId = () => UserIdentifiers.userId;

		Action readConfig = () =>
		{
			var disabledEvents = ASMixpanel.config;
			// The list is cleared in place so each reload replaces the previous entries instead of
			// appending to them.
			disabledEvents.Clear();

			var settings = GoogleSheetsLoader.GetValues(MIXPANEL_RANGE);
			if (settings == null)
				return;

			foreach(var row in settings.values)
			{
				// Column A holds the event name and column B its status. Only an exact "OFF"
				// disables an event.
				var message = row[0];
				var status = row[1];

				if (status == "OFF")
				{
					disabledEvents.Add(message);
				}
			}
		};
		// The first call covers data that is already loaded, and the subscription covers later
		// loads.
		readConfig();
		GoogleSheetsLoader.onLoadDone += readConfig;

		Analytics.Connect(new ASUnityAnalytics());
		Analytics.Connect(new ASMixpanel());

		GDPR.OnConsentStateChanged += (state) =>
		{
			switch (state)
			{
				case GDPR.State.Accepted:
					Analytics.Connect(new ASKochava("KOCHAVA_APP_GUID"));

					var deviceId = Kochava.Tracker.GetDeviceId();
					// The device id parameter is added only when Kochava returns a non-empty id.
					if (string.IsNullOrEmpty(deviceId))
						break;

					Analytics.AddParameter("kochava_device_id", deviceId);
					break;
				case GDPR.State.Declined:
					Analytics.SendEvent("GDPR.Declined", EnumPriority.Medium);
					Debug.Log("GDPR.Declined: No consent - no kochava");
					break;
				case GDPR.State.None:
					Debug.Log("No consent - no kochava");
					break;
				default:
					throw new ArgumentOutOfRangeException("state", state, null);
			}
		};
	}

	public static void AppStart()
	{

	}

	public const string MIXPANEL_RANGE = "MIXPANEL_EVENTS!A1:B1000";
}

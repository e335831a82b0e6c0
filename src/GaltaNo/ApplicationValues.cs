/*
 * Exposes app-wide values kept in DataStorage: a session counter that rises by one per launch, the
 * accumulated time in the app and attribution ids. It also reports network reachability and builds
 * sharing links.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace GaltaNo
{
	public static class ApplicationValues
	{
		private const string KEY_SESSION_ID = "ApplicationValues.sessionID";
		private const string KEY_TIME_IN_APP = "ApplicationValues.timeInApp";
		
		static ApplicationValues()
		{
			// The first launch reads the default -1, so sessions count from 0; a stored 4 gives
			// session 5. It is saved immediately so the next launch sees the new value.
			sessionId = DataStorage.GetInt(KEY_SESSION_ID, -1);
			DataStorage.SetInt(KEY_SESSION_ID, ++sessionId);
			DataStorage.Save();
		}
		
		public static int sessionId { get; private set; }

		public static int gameId { get; set; }

		public static bool internetAvailable
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}

		public static float timeInApp
		{
			get { return DataStorage.GetFloat(KEY_TIME_IN_APP, 0); }
			// Each assignment starts a background write of the whole storage file.
			set
			{
				DataStorage.SetFloat(KEY_TIME_IN_APP, value);
				DataStorage.Save();
			}
		}

		public static string trackerId
		{
			get { return DataStorage.GetString("attribution_tracker_id", string.Empty); }
		}

		public static string siteId
		{
			get { return DataStorage.GetString("attribution_site_id", string.Empty); }
		}
		
		public static string GetSharingUrl(string sharingType)
		{
			// Strips everything except ASCII letters and digits and lowercases the rest: "Facebook
			// Story!" becomes "facebookstory" before it is appended to the fixed base address.
			var r = new Regex("[^a-zA-Z0-9]");
			sharingType = r.Replace(sharingType, string.Empty);
			return "http://galtano.example/APP_CODE/" + sharingType.ToLower();
		}
	}
}

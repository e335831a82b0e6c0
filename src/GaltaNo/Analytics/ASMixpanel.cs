/*
 * Sends analytics events to Mixpanel. Init finds or instantiates the Mixpanel object, identifies
 * the user and registers the platform as a super property. AddParameter registers further super
 * properties, and SendEvent converts the given values, adds the session id and tracks the event.
 * Events are dropped unless GDPR consent is accepted, and also when their name is in the config
 * set. The priority argument is not used.
 */
using System.Collections.Generic;
using UnityEngine;
using Value = mixpanel.Value;

namespace GaltaNo.Analytics
{
	public class ASMixpanel : IAnalyticsSystem
	{
		private const string KEY_SESSION_ID = "sessionID";
		private const string PLATFORM = "platform";
		private const string PLATFORM_VALUE = "Android";

		/// <summary>
		/// Event names in this set are not sent.
		/// </summary>
		public static readonly HashSet<string> config = new HashSet<string>();

		private int sessionID;
		private bool tokenSent;

		public void Init(string userId, int sessionId)
		{
			// Reuses a Mixpanel object already in the scene; otherwise it instantiates the prefab
			// from Resources.
			var mixpanel = Object.FindObjectOfType<global::mixpanel.Mixpanel>() ??
			               Object.Instantiate(Resources.Load<global::mixpanel.Mixpanel>("Android/AnalyticsMixpanel"));

			mixpanel.gameObject.name = "AnalyticsMixpanel";
			Object.DontDestroyOnLoad(mixpanel.gameObject);
			
			this.sessionID = sessionId;
			global::mixpanel.Mixpanel.Identify(userId);
			SendToken();
			// Registered values are sent along with each later tracked event.
			AddParameter(PLATFORM, PLATFORM_VALUE);
			global::mixpanel.Mixpanel.FlushQueue();
		}

		public void AddParameter(string name, object value)
		{
			var valueToSend = ConvertToValue(value);
			// Values of unsupported types convert to null and are not registered.
			if (valueToSend != null)
			{
				global::mixpanel.Mixpanel.Register(name, ConvertToValue(value));
			}
		}

		public void SendEvent(string name, EnumPriority priority)
		{
			if (GDPR.state != GDPR.State.Accepted)
			{
				return;
			}
			
			SendToken();
			
			// This check comes after SendToken, so a blocked name still sets tokenSent.
			if (config.Contains(name))
			{
				return;
			}
			
			var data = new Value
			{
				[KEY_SESSION_ID] = sessionID,
			};

			global::mixpanel.Mixpanel.Track(name, data);
		}

		public void SendEvent(string name, IDictionary<string, object> data, EnumPriority priority)
		{
			if (GDPR.state != GDPR.State.Accepted)
			{
				return;
			}
			
			SendToken();

			if (config.Contains(name))
			{
				return;
			}
			
			var properties = new Value();
			// Entries whose values are null or of an unsupported type are left out, and the event
			// is still sent.
			foreach (var kvp in data)
			{
				var valueToSend = ConvertToValueDetail(kvp.Value);
				if (valueToSend != null)
				{
					properties[kvp.Key] = valueToSend;
				}
			}

			// Set last, so any "sessionID" entry from the caller is overwritten.
			properties[KEY_SESSION_ID] = sessionID;
			global::mixpanel.Mixpanel.Track(name, properties);
		}

		public void Flush()
		{
			global::mixpanel.Mixpanel.FlushQueue();
		}

		private void SendToken()
		{
			if (tokenSent)
			{
				return;
			}
			tokenSent = true;
		}

		/// <summary>
		/// Converts string, int, float, double and bool. Anything else, such as a long, is logged
		/// and yields null.
		/// </summary>
		private static global::mixpanel.detail.Value ConvertToValueDetail(object obj)
		{
			if (obj == null)
			{
				return null;
			}

			var s = obj as string;
			if (s != null)
			{
				return new global::mixpanel.detail.Value(s);
			}

			if (obj is int)
			{
				return new global::mixpanel.detail.Value((int)obj);
			}

			if (obj is float)
			{
				return new global::mixpanel.detail.Value((float)obj);
			}

			if (obj is double)
			{
				return new global::mixpanel.detail.Value((double)obj);
			}

			if (obj is bool)
			{
				return new global::mixpanel.detail.Value((bool)obj);
			}

			Debug.LogError($"Can't convert to mixpanel.detail.Value: {obj.GetType()}");
			return null;
		}

		private static Value ConvertToValue(object obj)
		{
			if (obj == null)
			{
				return null;
			}

			var s = obj as string;
			if (s != null)
			{
				return new Value(s);
			}

			if (obj is int)
			{
				return new Value((int)obj);
			}

			if (obj is float)
			{
				return new Value((float)obj);
			}

			if (obj is double)
			{
				return new Value((double)obj);
			}

			if (obj is bool)
			{
				return new Value((bool)obj);
			}

			Debug.LogError($"Can't convert to Value: {obj.GetType()}");
			return null;
		}
	}
}

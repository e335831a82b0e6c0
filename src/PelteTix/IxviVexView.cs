using UnityEngine;

namespace PelteTix
{
	/// <summary>
	/// Calls go to the shared Android binding, keyed by Identifier. IxviVexID is sent only on
	/// load.
	/// </summary>
	public class IxviVexView
	{

		public string IxviVexID;
		public IxviVexAdType Type;
		public string Identifier;
		private static IxviVexAPI nativeBinding = PelteTixAndroid.IxviVexAndroidBinding.sharedBinding;

		// Constructor
		public IxviVexView(string identifier, string ixvivex, IxviVexAdType type)
		{
			this.Identifier = identifier;
			this.IxviVexID = ixvivex;
			this.Type = type;
		}

		// Simple and concise, load and show.

		public void Load()
		{
			// With no Identifier there is no native banner to address, so the failure is reported
			// through the static view fail-load event. The literal "null" stands in for a missing id so
			// subscribers still get text.
			if (Identifier == null)
			{
				var zoneId = IxviVexID == null ? "null" : IxviVexID;
				OnFailLoad (zoneId);
				return;
			}

			// Both ids must be present before the native load is requested.
			if(IxviVexID == null)
			{
				OnFailLoad ("null");
				return;
			}
				
			nativeBinding.LoadBanner(Identifier, IxviVexID);
		}

		public void Show()
		{
			if (Identifier == null)
			{
				var zoneId = IxviVexID == null ? "null" : IxviVexID;
				OnFailShow (zoneId);
				return;
			}
				
			nativeBinding.ShowBannerAd(Identifier);
		}

		/// <summary>
		/// Destroy, Hide and EnableAutoRefresh do nothing without an Identifier and raise no
		/// failure event.
		/// </summary>
		public void Destroy()
		{
			if (Identifier == null)
				return;

			nativeBinding.DestroyBanner(Identifier);
		}

		public void Hide()
		{
			if (Identifier == null)
			{
				return;
			}

			nativeBinding.HideBanner (Identifier);
		}

		public void EnableAutoRefresh(bool enableRefresh)
		{
			if (Identifier == null)
			{
				return;
			}

			nativeBinding.EnableAutoRefresh (Identifier, enableRefresh);
		}


		// Private

		private static void OnFailLoad(string ixvivex)
		{
			var events = new IxviVexEvents();
			events.IxviVexViewDidFailLoad(ixvivex);
		}

		private static void OnFailShow(string ixvivex)
		{
			var events = new IxviVexEvents();
			events.IxviVexViewDidFailShow(ixvivex);
		}
	}
}

/*
 * Relays native ad callbacks into static C# events. Each public instance method takes the
 * callback's argument, normalizes it and raises the matching static event, so every instance,
 * however created, reaches the same subscribers. String ids may arrive null and are replaced by an
 * empty string. GDPR callbacks arrive as numeric text and are parsed into the two enums, falling
 * back to Unknown. The class holds no instance state and enforces no call order.
 */
using System;
using UnityEngine;

namespace PelteTix
{
	/// <summary>
	/// Values are -1, 0 and 1, and the numeric text passed to IxviVexGDPRConsentRequired is cast
	/// against them: "0" gives False and "1" gives True.
	/// </summary>
	public enum IxviVexGDPRRequired
	{
		Unknown = -1,
		False,
		True
	}

	/// <summary>
	/// PartialConsent is 0 and FullConsent is 1, so closed-consent text "1" maps to FullConsent and
	/// "-1" maps to Unknown.
	/// </summary>
	public enum IxviVexGDPRConsentState
	{
		Unknown = -1,
		PartialConsent,
		FullConsent
	}

	public class IxviVexEvents : IxviVexEventsAPI
	{
		#region OnXXX
		/// <summary>
		/// Each event starts with a no-op lambda, and that delegate can only be removed from inside
		/// the class, so raising any of these events with no subscribers never invokes a null
		/// delegate.
		/// </summary>
		public static event Action  OnIxviVexDidStart = () => {};
		public static event Action OnIxviVexDidFailStart = () => {};
        public static event Action<IxviVexGDPRRequired> OnGDPRConsentRequired = (IxviVexGDPRRequired gDPRRequired) => {};
        public static event Action OnGDPRConsentUIFailed = () => {};
		public static event Action<IxviVexGDPRConsentState> OnGDPRConsentUIClosed = (IxviVexGDPRConsentState ixviVexGDPConsentState) => {};
		/// <summary>
		/// The string events carry the id given to the matching instance method, already changed
		/// from null to empty.
		/// </summary>
		public static event Action<string> OnAdDidLoad = (string ixviVexId) => {};
		public static event Action<string> OnAdDidFailLoad = (string ixviVexId) => {};
		public static event Action<string> OnAdDidShow = (string ixviVexId) => {};
		public static event Action<string> OnAdShowFailed = (string ixviVexId) => {};
		public static event Action<string> OnAdDidClose = (string ixviVexId) => {};
		public static event Action<string> OnAdDidReceiveClick = (string ixviVexId) => {};
		public static event Action<string> OnIxviVexViewDidLoad = (string ixviVexId) => {};
		public static event Action<string> OnIxviVexViewDidFailLoad = (string ixviVexId) => {};
		public static event Action<string> OnIxviVexViewDidShow = (string ixviVexId) => {};
		public static event Action<string> OnIxviVexViewDidFailShow = (string ixviVexId) => {};
		public static event Action<string> OnIxviVexViewDidClose = (string ixviVexId) => {};
		public static event Action<string> OnIxviVexViewDidReceiveClick = (string ixviVexId) => {};
		public static event Action<string> OnIxviVexViewDidExpand = (string ixviVexId) => {};
		public static event Action<string> OnIxviVexViewDidCollapse = (string ixviVexId) => {};
		public static event Action<string> OnShouldRewardUser = (string ixviVexId) => {};
		public static event Action<string> OnVideoDidLoad = (string ixviVexId) => {};
		public static event Action<string> OnVideoDidFailLoad = (string ixviVexId) => {};
		public static event Action<string> OnVideoDidPlay = (string ixviVexId) => {};
		public static event Action<string> OnVideoDidFailPlay = (string ixviVexId) => {};
		public static event Action<string> OnVideoDidFinish = (string ixviVexId) => {};
		public static event Action<string> OnVideoCompanionAdDidFail = (string ixviVexId) => {};
		public static event Action<string> OnVideoCompanionAdDidShow = (string ixviVexId) => {};
		#endregion

		#region Events raised by the SDK

		public void IxviVexDidStart()
		{
			// A subscriber that throws stops later subscribers of the same event and passes the
			// exception back to the caller of this method.
			OnIxviVexDidStart ();
		}

		public void IxviVexDidFailStart()
		{
			OnIxviVexDidFailStart ();
		}

		public void AdDidLoad(string ixviVexId)
		{
			// Null becomes string.Empty so handlers can use the id without null checks; every
			// string-argument method below repeats this step before raising its event.
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnAdDidLoad (ixviVexId);
		}

		public void AdDidFailLoad(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnAdDidFailLoad (ixviVexId);
		}

		public void AdDidShow(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnAdDidShow (ixviVexId);
		}

		public void AdShowFailed(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnAdShowFailed (ixviVexId);
		}

		public void AdDidClose(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnAdDidClose (ixviVexId);
		}

		public void AdDidReceiveClick(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnAdDidReceiveClick (ixviVexId);
		}

		/// <summary>
		/// The empty-string rule holds here too, so a reward handler cannot tell a missing id from
		/// an empty one.
		/// </summary>
		public void ShouldRewardUser(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnShouldRewardUser (ixviVexId);
		}

		public void VideoDidLoad(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnVideoDidLoad (ixviVexId);
		}

		public void VideoDidFailLoad(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnVideoDidFailLoad (ixviVexId);
		}

		public void VideoDidPlay(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnVideoDidPlay (ixviVexId);
		}

		public void VideoDidFailPlay(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnVideoDidFailPlay (ixviVexId);
		}

		public void VideoDidFinish(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnVideoDidFinish (ixviVexId);
		}

		public void VideoCompanionAdDidFail(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnVideoCompanionAdDidFail (ixviVexId);
		}

		public void VideoCompanionAdDidShow(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnVideoCompanionAdDidShow (ixviVexId);
		}

		public void IxviVexViewDidLoad(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnIxviVexViewDidLoad (ixviVexId);
		}

		public void IxviVexViewDidFailLoad(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnIxviVexViewDidFailLoad (ixviVexId);
		}

		public void IxviVexViewDidShow(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnIxviVexViewDidShow (ixviVexId);
		}

		public void IxviVexViewDidFailShow(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnIxviVexViewDidFailShow (ixviVexId);
		}

		public void IxviVexViewDidClose(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnIxviVexViewDidClose (ixviVexId);
		}

		public void IxviVexViewDidReceiveClick(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnIxviVexViewDidReceiveClick (ixviVexId);
		}

		public void IxviVexViewDidExpand(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnIxviVexViewDidExpand (ixviVexId);
		}

		public void IxviVexViewDidCollapse(string ixviVexId)
		{
			if (ixviVexId == null) {
				ixviVexId = string.Empty;
			}
			OnIxviVexViewDidCollapse (ixviVexId);
		}
        /// <summary>
        /// The argument is a number in text form. A parsed value is cast straight to the enum
        /// without a range check, so "5" reaches subscribers as an undefined IxviVexGDPRRequired
        /// value. Text that does not parse, null included, gives Unknown.
        /// </summary>
        public void IxviVexGDPRConsentRequired(string gdprRequired)
        {
            IxviVexGDPRRequired gDPRRequired = IxviVexGDPRRequired.Unknown;
            int ret = 0;
            // TryParse accepts surrounding whitespace and a leading sign, so " -1 " reaches
            // Unknown through the cast rather than through the fallback.
            if (int.TryParse(gdprRequired, out ret))
            {
                OnGDPRConsentRequired((IxviVexGDPRRequired)ret);
            }
            else
            {
                OnGDPRConsentRequired(gDPRRequired);
            }
        }

        /// <summary>
        /// Unlike the closed callback, a failure carries no state, so there is nothing to parse.
        /// </summary>
        public void IxviVexGDPRConsentUIFailed()
        {
            OnGDPRConsentUIFailed();
        }

        /// <summary>
        /// Mirrors IxviVexGDPRConsentRequired: numeric text is cast without a range check, so "7"
        /// reaches subscribers as an undefined state, while null or non-numeric text gives Unknown.
        /// </summary>
        public void IxviVexGDPRConsentUIClosed(string ixviVexGDPRConsentState)
        {
            IxviVexGDPRConsentState consentState = IxviVexGDPRConsentState.Unknown;
            int ret = 0;
            // Example: "0" parses to 0 and is raised as PartialConsent; "yes" fails to parse, and
            // the Unknown set above is raised.
            if (int.TryParse(ixviVexGDPRConsentState, out ret))
            {
                OnGDPRConsentUIClosed((IxviVexGDPRConsentState)ret);
            }
            else
            {
                OnGDPRConsentUIClosed(consentState);
            }
        }
		#endregion
    }
}

// Stand-in for the PelteTix ads SDK's Android binding (IxviVexAndroidBinding): calls print `[ixvivex] ...`, callbacks come next frame.
using System;
using System.Collections.Generic;
using PelteTix;
using UnityEngine;

namespace PelteTixAndroid
{
    public class IxviVexAndroidBinding : IxviVexAPI
    {
        public static readonly IxviVexAndroidBinding sharedBinding = new IxviVexAndroidBinding();

        private readonly IxviVexEvents events = new IxviVexEvents();
        private readonly HashSet<string> rewarded = new HashSet<string>();
        private int banners;
        private IxviVexGDPRConsentState consentState = IxviVexGDPRConsentState.Unknown;
        private Callbacks callbacks;

        public void Initialize(string options = "")
        {
            Print($"Initialize({options})");
            NextFrame(events.IxviVexDidStart);
        }

        public void EnableDebugLogLevel(bool on)
        {
            Print($"EnableDebugLogLevel({on})");
        }

        public void SetLogLevel(string group, IxviVexLogLevel level)
        {
            Print($"SetLogLevel({group}, {level})");
        }

        public void LoadInterstitial(string ixviVex)
        {
            Print($"LoadInterstitial({ixviVex})");
            NextFrame(() => events.AdDidLoad(ixviVex));
        }

        public void LoadRewarded(string ixviVex)
        {
            Print($"LoadRewarded({ixviVex})");
            rewarded.Add(ixviVex);
            NextFrame(() => events.AdDidLoad(ixviVex));
        }

        public bool ShowAd(string ixviVex)
        {
            Print($"ShowAd({ixviVex})");
            NextFrame(() =>
            {
                events.AdDidShow(ixviVex);
                if (rewarded.Contains(ixviVex))
                {
                    events.ShouldRewardUser(ixviVex);
                }

                events.AdDidClose(ixviVex);
            });
            return true;
        }

        // Banner callbacks carry the ixvivex id, as IxviVexView's own failure reports do.
        public string CreateBanner(IxviVexAdType type, IxviVexViewPosition position)
        {
            var identifier = "banner" + ++banners;
            Print($"CreateBanner({type}, {position}) = {identifier}");
            return identifier;
        }

        public void LoadBanner(string identifier, string ixvivex)
        {
            Print($"LoadBanner({identifier}, {ixvivex})");
            NextFrame(() => events.IxviVexViewDidLoad(ixvivex));
        }

        public bool ShowBannerAd(string identifier)
        {
            Print($"ShowBannerAd({identifier})");
            return true;
        }

        public void DestroyBanner(string identifier)
        {
            Print($"DestroyBanner({identifier})");
        }

        public void HideBanner(string identifier)
        {
            Print($"HideBanner({identifier})");
        }

        public void EnableAutoRefresh(string identifier, bool enableFlag)
        {
            Print($"EnableAutoRefresh({identifier}, {enableFlag})");
        }

        public void PrecacheAd(string ixviVex)
        {
            Print($"PrecacheAd({ixviVex})");
            NextFrame(() => events.AdDidLoad(ixviVex));
        }

        // Consent is never required here: "0" is IxviVexGDPRRequired.False.
        public void IsGDPRRequired()
        {
            Print("IsGDPRRequired()");
            NextFrame(() => events.IxviVexGDPRConsentRequired("0"));
        }

        // The consent dialog is accepted: "1" is IxviVexGDPRConsentState.FullConsent.
        public void ShowGDPRConsentUI()
        {
            Print("ShowGDPRConsentUI()");
            NextFrame(() =>
            {
                consentState = IxviVexGDPRConsentState.FullConsent;
                events.IxviVexGDPRConsentUIClosed("1");
            });
        }

        public void UpdateGDPRConsent(IxviVexGDPRConsentState consentState)
        {
            Print($"UpdateGDPRConsent({consentState})");
            this.consentState = consentState;
        }

        public int GetGDPRConsentState()
        {
            Print($"GetGDPRConsentState() = {consentState}");
            return (int) consentState;
        }

        private static void Print(string call)
        {
            Console.WriteLine("[ixvivex] " + call);
        }

        private void NextFrame(Action action)
        {
            if (callbacks == null)
            {
                var go = new GameObject("IxviVexCallbacks");
                UnityEngine.Object.DontDestroyOnLoad(go);
                callbacks = go.AddComponent<Callbacks>();
            }

            callbacks.pending.Add((Time.frameCount, action));
        }

        // Runs the native callbacks of earlier frames, as UnitySendMessage would deliver them.
        private class Callbacks : MonoBehaviour
        {
            public readonly List<(int frame, Action action)> pending = new List<(int, Action)>();

            private void Update()
            {
                var due = pending.FindAll(p => p.frame < Time.frameCount);
                pending.RemoveAll(p => p.frame < Time.frameCount);
                foreach (var (_, action) in due)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}

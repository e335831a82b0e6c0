/*
 * Declares the ad layer's calls. They cover initialization and logging, loading interstitial and
 * rewarded ads by string id and then showing them, precaching, and reading and updating GDPR
 * consent. Banners follow their own lifecycle through an identifier that CreateBanner returns.
 */
namespace PelteTix
{
    public interface  IxviVexAPI
    {
        void Initialize(string options = "");
        void EnableDebugLogLevel(bool on);
        void SetLogLevel(string group, IxviVexLogLevel level);
        void LoadInterstitial(string ixviVex);
        void LoadRewarded(string ixviVex);
        bool ShowAd(string ixviVex);
        /// <summary>
        /// The returned string is the identifier that LoadBanner, ShowBannerAd, HideBanner,
        /// DestroyBanner and EnableAutoRefresh take.
        /// </summary>
        string CreateBanner(IxviVexAdType type, IxviVexViewPosition position);
        void LoadBanner(string identifier, string ixvivex);
        bool ShowBannerAd(string identifier);
        void DestroyBanner(string identifier);
        void HideBanner(string identifier);
        void EnableAutoRefresh(string identifier, bool enableFlag);
        void PrecacheAd(string ixviVex);
        void IsGDPRRequired();
        void ShowGDPRConsentUI();
        void UpdateGDPRConsent(IxviVexGDPRConsentState consentState);
        int GetGDPRConsentState();
    }
}

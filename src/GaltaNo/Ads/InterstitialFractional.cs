namespace GaltaNo.Ads
{
    /// <summary>
    /// FractionalMedia interstitial: closing the ad completes it.
    /// </summary>
    public class InterstitialFractional : FullscreenAdFractional, IInterstitial
    {
        public InterstitialFractional(string adUnit)
            : base(adUnit, FractionalMediaHelper.binding.LoadInterstitial, false, "AdsShowInt", "AdsClickInt")
        {
        }
    }
}

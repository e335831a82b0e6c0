namespace GaltaNo.Ads
{
    /// <summary>
    /// FractionalMedia rewarded video: completed only when the reward was granted before closing.
    /// </summary>
    public class RewardedVideoFractional : FullscreenAdFractional, IRewardedVideo
    {
        public RewardedVideoFractional(string adUnit)
            : base(adUnit, FractionalMediaHelper.binding.LoadRewarded, true, "AdsShowRv", "AdsClickRv")
        {
        }
    }
}

namespace PelteTix
{
    /// <summary>
    /// Callbacks from the ad layer, most tagged with the ixvivex id they concern. Banner-style
    /// views report through the separate IxviVexView* callbacks.
    /// </summary>
    public interface IxviVexEventsAPI
    {
        void IxviVexDidStart();
        void IxviVexDidFailStart();
        void AdDidLoad(string ixviVexId);
        void AdDidFailLoad(string ixviVexId);
        void AdDidShow(string ixviVexId);
        void AdShowFailed(string ixviVexId);
        void AdDidClose(string ixviVexId);
        void AdDidReceiveClick(string ixviVexId);
        void ShouldRewardUser(string ixviVexId);
        void VideoDidLoad(string ixviVexId);
        void VideoDidFailLoad(string ixviVexId);
        void VideoDidPlay(string ixviVexId);
        void VideoDidFailPlay(string ixviVexId);
        void VideoDidFinish(string ixviVexId);
        void VideoCompanionAdDidFail(string ixviVexId);
        void VideoCompanionAdDidShow(string ixviVexId);
        void IxviVexViewDidLoad(string ixviVexId);
        void IxviVexViewDidFailLoad(string ixviVexId);
        void IxviVexViewDidShow(string ixviVexId);
        void IxviVexViewDidFailShow(string ixviVexId);
        void IxviVexViewDidClose(string ixviVexId);
        void IxviVexViewDidReceiveClick(string ixviVexId);
        void IxviVexViewDidExpand(string ixviVexId);
        void IxviVexViewDidCollapse(string ixviVexId);
        /// <summary>
        /// GDPR states arrive as strings here, not as the GDPR enum types, so they must be
        /// converted before comparing.
        /// </summary>
        void IxviVexGDPRConsentRequired(string gdprRequired);
        void IxviVexGDPRConsentUIFailed();
        void IxviVexGDPRConsentUIClosed(string gdprConsentState);
    }
}

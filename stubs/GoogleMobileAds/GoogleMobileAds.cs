// Stand-in for the Google Mobile Ads Unity plugin: the type names used by the copied fragments (nothing calls them).
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}

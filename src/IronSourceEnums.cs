/*------------------------------IronSourceBannerSize------------------------------------*/
public enum IronSourceBannerSize
{
    
    /// <summary>
    /// Counting from 1, LARGE_BANNER is 2, RECTANGLE_BANNER is 3, TABLET_BANNER is 4 and
    /// SMART_BANNER is 5.
    /// </summary>
    BANNER = 1,
    LARGE_BANNER,
    RECTANGLE_BANNER,
    /// <summary>
    /// Marked obsolete, so any use of TABLET_BANNER is flagged at build time.
    /// </summary>
    [System.ObsoleteAttribute]
    TABLET_BANNER,
    SMART_BANNER
    
};

/*------------------------------IronSourceBannerPosition------------------------------------*/
public enum IronSourceBannerPosition
{
    
    /// <summary>
    /// TOP is 1 and BOTTOM is 2.
    /// </summary>
    TOP = 1,
    BOTTOM,
    
};

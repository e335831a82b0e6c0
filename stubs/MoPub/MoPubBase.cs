// Stand-in for the MoPub ads SDK (MoPubBase): the banner positions and the SDK's initialised flag.
public class MoPubBase
{
    public enum AdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    // Set when OnSdkInitalizedEvent is raised, one frame after the first InitializeSdk.
    public static bool IsSdkInitialized { get; internal set; }
}

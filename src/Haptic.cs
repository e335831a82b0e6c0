/*
 * Triggers native haptic feedback through a function bound with DllImport("__Internal"), and does
 * nothing when the player's profile has haptics disabled.
 */
using System.Runtime.InteropServices;
using Assets.Scripts;

public static class Haptic
{
    [DllImport("__Internal")]
    private static extern void giveHapticFeedback(bool isLight);

    public static void Play(bool isLight = true)
    {
        if(!PlayerProfile.instance.HapticEnabled)
            return;
        giveHapticFeedback(isLight);
    }
}

// Stand-in for the phone's haptics (native haptics plugin): no device here, so it is unsupported and a trigger does nothing.
/// <summary>
/// Plays haptic patterns on the phone
/// </summary>
public static class HapticFeedback
{
    /// <summary>
    /// Whether this device can play haptics: there is no phone here, so never
    /// </summary>
    public static bool IsPlatformSupported
    {
        get { return false; }
    }

    /// <summary>
    /// Plays the pattern; without a supported device nothing is felt
    /// </summary>
    public static void Trigger(HapticFeedbackPattern pattern)
    {
        // No phone to vibrate: the pattern is not played.
    }
}

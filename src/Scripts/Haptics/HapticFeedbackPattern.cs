// Stand-in for the phone's haptic patterns (native haptics plugin): the kinds of tap the game asks for.
/// <summary>
/// The taptic patterns of the phone: impacts of three weights, a selection tick and notifications
/// </summary>
public enum HapticFeedbackPattern
{
    SelectionChange,
    ImpactLight,
    ImpactMedium,
    ImpactHeavy,
    NotificationSuccess,
    NotificationFailure
}

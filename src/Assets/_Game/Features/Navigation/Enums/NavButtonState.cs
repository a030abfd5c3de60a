/// <summary>
/// What a nav button shows: fully visible and pressable, hidden, or faded out and not pressable
/// </summary>
public enum NavButtonState
{
	Visible,
	Hidden,
	Disabled
}

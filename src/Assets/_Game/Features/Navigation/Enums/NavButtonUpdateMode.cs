/// <summary>
/// When a nav button refits its scale or its anchoring to the camera
/// </summary>
public enum NavButtonUpdateMode
{
	Never,
	OnVisible,
	OnAnyStateChange,
	Always
}

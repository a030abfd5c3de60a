/// <summary>
/// The picture a nav button wears; its lowercase name ends the sprite's path
/// (Resources/UI/NavButtons/img_level_ui_navButton_&lt;skin&gt;)
/// </summary>
public enum NavButtonSkin
{
	Next,
	Home,
	Close
}

/// <summary>
/// Localization keys of the warning popups (CGlobalUI.warning_popup).
/// </summary>
public class CUIWarning
{
	public const string MESSAGE_NOT_CONNECT_SERVER = "script_not_connect_server";
}

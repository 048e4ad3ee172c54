/// <summary>
/// The mission select screen (not in this part). ControlPoint is the map it last opened; the result screen
/// checks a new record against it.
/// </summary>
public class CSelectMissionUI
{
	public static int ControlPoint;
}

/// <summary>
/// Odds and ends. addressablePreLoadLevel loads a level from addressable assets ahead of time when
/// it has them; this build ships none, so it reports false and the caller shows the loading scene.
/// </summary>
public class CMiscManager
{
	public static CMiscManager ࢇ { get { return CSingleton<CMiscManager>.ࢇ; } }

	public bool addressablePreLoadLevel(string levelName)
	{
		return false;
	}
}

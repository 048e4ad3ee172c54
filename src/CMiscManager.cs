/// <summary>
/// Odds and ends. addressablePreLoadLevel loads a level from addressable assets ahead of time when
/// it has them; this build ships none, so it reports false and the caller shows the loading scene.
/// </summary>
public class CMiscManager
{
	public static CMiscManager Instance { get { return CSingleton<CMiscManager>.Instance; } }

	// The level last asked for, which the loading scene then loads.
	public string m_strLoadLevel;

	public bool addressablePreLoadLevel(string levelName)
	{
		m_strLoadLevel = levelName;
		return false;
	}
}

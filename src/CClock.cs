using System;

/// <summary>
/// The game's clock: whole seconds since start-up (few enough for a float to keep each one), and the
/// time stamp written before chat lines.
/// </summary>
public class CClock
{
	public long ProcessTime()
	{
		return (long)UnityEngine.Time.realtimeSinceStartup;
	}

	public string GetTimeString()
	{
		return DateTime.Now.ToString("[HH:mm:ss] ");
	}
}

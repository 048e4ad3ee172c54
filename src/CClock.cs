using System;

/// <summary>
/// The game's clock: the time now in whole seconds, and the time stamp written before chat lines.
/// </summary>
public class CClock
{
	public long ProcessTime()
	{
		return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
	}

	public string GetTimeString()
	{
		return DateTime.Now.ToString("[HH:mm:ss] ");
	}
}

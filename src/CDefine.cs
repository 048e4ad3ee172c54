using UnityEngine;

/// <summary>
/// The game's shared constants and helpers.
/// </summary>
public class CDefine
{
	public static void DebugLog(string strLog)
	{
		Debug.Log(strLog);
	}

	public static void DebugLog(int nLog)
	{
		DebugLog(nLog.ToString());
	}
}

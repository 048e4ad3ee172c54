using System.Collections.Generic;

/// <summary>
/// The managers the animators reach by id, made on first use.
/// </summary>
public class CManager
{
	public enum EManagerID
	{
		MI_START_INIT,
	}

	static readonly Dictionary<EManagerID, CManager> s_dicManager = new Dictionary<EManagerID, CManager>();

	public static CManager Get(EManagerID eID)
	{
		if( s_dicManager.ContainsKey(eID) == false )
			s_dicManager.Add(eID, new CVisualManager());
		return s_dicManager[eID];
	}
}

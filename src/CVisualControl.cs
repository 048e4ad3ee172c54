using UnityEngine;

/// <summary>
/// What the scene looks like: the dungeon it plays in and the lobby character's idle motions.
/// </summary>
public partial class CVisualControl : CControl
{
	public class CDungeon
	{
		public int dungeonType = CDefine.DUNGEON_TYPE_NORMAL;
	}

	public CDungeon dungeon = new CDungeon();

	// Seconds between two idle motions of the lobby character, and when the next is due.
	const float LOBBY_MOTION_TIME = 10.0f;
	float m_fNextLobbyMotion = 0.0f;

	public void ResetLobbyMotion()
	{
		m_fNextLobbyMotion = Time.time + LOBBY_MOTION_TIME;
	}
}

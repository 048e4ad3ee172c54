using UnityEngine;

/// <summary>
/// What the scene looks like: the dungeon it plays in and the lobby character's idle motions.
/// </summary>
public class CVisualControl : CControl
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

	// When an idle motion is due, names it (Idle, with a random one of three sub-states).
	public void UpdateLobbyMotion(ref CAnimatorController.e_State eAnim, ref float fIdleSubState)
	{
		if( Time.time < m_fNextLobbyMotion )
			return;
		eAnim = CAnimatorController.e_State.Idle;
		fIdleSubState = CDefine.random.Next(3);
		ResetLobbyMotion();
	}
}

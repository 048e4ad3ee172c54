using UnityEngine;

public partial class CVisualControl
{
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

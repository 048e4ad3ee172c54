using UnityEngine;

/// <summary>
/// A pet beside the player: its model and the animator that drives it.
/// </summary>
public class CPetInfo
{
	public CVisual visual;
	public CAnimatorPet animator;
	public bool isAutoRespawn = false;
	public float m_fMoveSpeed = 1f;

	public GameObject m_goPet { get { return visual.objVisual; } }

	// Back to idle after a motion that ends by itself (a roll, a hit).
	public void ResetPetAnimState()
	{
		animator.SetAnimState( CAnimatorController.e_State.Idle );
	}
}

/// <summary>
/// A pet in the scene: its model, animator and movement.
/// </summary>
public class CPetInfo
{
	public CVisual visual;
	public CAnimatorPet animator;
	public bool isAutoRespawn;
	public float m_fMoveSpeed = 1f;

	// Back to the pet's own state after a roll or a hit.
	public void ResetPetAnimState()
	{
		animator.SetAnimState(CAnimatorController.e_State.Idle);
	}
}

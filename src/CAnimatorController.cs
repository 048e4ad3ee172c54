using UnityEngine;

/// <summary>
/// Base of the units' animators: the state asked of the animator, its speed, and the managers the
/// animators reach.
/// </summary>
public class CAnimatorController : MonoBehaviour
{
	public enum e_State
	{
		None,
		Idle,
		Roll,
		Hit,
		mon_crying,
		Max,
	}

	protected Animator _animator;
	protected CUnit _unit;
	protected e_State _previousState = e_State.None;
	protected e_State _returnState = e_State.None;
	e_State _animState = e_State.None;

	protected void Start()
	{
		_animator = GetComponent<Animator>();
	}

	public void SetAnimState(e_State eState)
	{
		_animState = eState;
	}

	public e_State GetAnimState()
	{
		return _animState;
	}

	public void SetSpeed(float fSpeed)
	{
		if( _animator != null )
			_animator.speed = fSpeed;
	}

	// The speed applies while the state is the one playing.
	public void SetMotionSpeed(e_State eState, float fSpeed)
	{
		if( _animState == eState )
			SetSpeed(fSpeed);
	}

	public virtual void ResetAnimSpeed(e_State eState)
	{
		SetSpeed(1f);
	}

	public CManager Manager(CManager.EManagerID eID)
	{
		return CManager.Get(eID);
	}
}

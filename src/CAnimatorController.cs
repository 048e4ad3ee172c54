using UnityEngine;

/// <summary>
/// Base of the unit animators: the unit, its Animator and the animation state asked of it. A state
/// waits in the Animator's iAnimState parameter until the animator takes it up and sets Max, which
/// GetAnimState reports as None.
/// </summary>
public class CAnimatorController : MonoBehaviour
{
	public enum e_State
	{
		None,
		Idle,
		Walk,
		Run,
		Swim,
		Fly,
		Attack,
		AttackShoot,
		Hit,
		HitByAttack,
		Roll,
		Die,
		Spawn,
		Select,
		mon_attackready,
		mon_bounce_108,
		mon_crying,
		mon_defence_start,
		mon_defence_mid,
		mon_defence_end,
		mon_fall_start,
		mon_fall_hit,
		mon_fall_end,
		mon_groggy,
		mon_jump_start,
		mon_jump_end,
		mon_liehit_108,
		mon_standing_108,
		mon_teleport_start,
		mon_teleport_end,
		Max,
	}

	protected CUnit		_unit;
	protected Animator	_animator;

	// The state last taken up, and the state to return to.
	protected e_State	_previousState	= e_State.None;
	protected e_State	_returnState	= e_State.None;

	//==========================================================================
	//
	protected void Start()
	{
		_animator = GetComponent<Animator>();
	}

	public void SetUnit( CUnit unit )
	{
		_unit = unit;
	}

	//==========================================================================
	// bNoMemory forgets the state taken up last, so the same state is taken up again.
	//
	public void SetAnimState( e_State eState, bool bNoMemory = false, bool bResetSubState = false )
	{
		if( bNoMemory )
			_previousState = e_State.None;

		if( bResetSubState )
			SetAnimSubState( 0f );

		if( _animator != null )
			_animator.SetInteger( "iAnimState", (int)eState );
	}

	public e_State GetAnimState()
	{
		e_State eState = (e_State)_animator.GetInteger( "iAnimState" );

		return ( eState == e_State.Max ) ? e_State.None : eState;
	}

	public void SetAnimSubState( float fSubState )
	{
		if( _animator != null )
			_animator.SetFloat( "fAnimSubState", fSubState );
	}

	public float GetAnimSubState()
	{
		return _animator.GetFloat( "fAnimSubState" );
	}

	protected bool HitMotion( e_State eState )
	{
		return eState == e_State.Hit || eState == e_State.HitByAttack || eState == e_State.mon_fall_hit || eState == e_State.mon_liehit_108;
	}

	//==========================================================================
	//
	public virtual void ResetAnimSpeed( e_State eState )
	{
		if( _unit != null )
			SetMotionSpeed( eState, _unit.animSpeed );
	}

	// The speed the state's motion plays at.
	protected void SetMotionSpeed( e_State eState, float speed )
	{
		SetSpeed( speed );
	}

	protected void SetSpeed( float speed )
	{
		if( _animator != null )
			_animator.speed = speed;
	}

	protected CManager Manager( CManager.EManagerID eID )
	{
		return CManager.Get( eID );
	}
}

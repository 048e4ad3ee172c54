using UnityEngine;

/// <summary>
/// Drives the player's character: it starts idle, and from its first frame the unit is ready for
/// the lobby's motions.
/// </summary>
[RequireComponent( typeof( Animator ) )]
public class CAnimatorUser : CAnimatorController
{
	private void Start()
	{
		base.Start();

		SetAnimState( e_State.Idle );
	}

	private void Update()
	{
		if( _unit != null )
			_unit.m_bHasIdle = true;
	}
}

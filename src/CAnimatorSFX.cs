/*
 * Plays an effect object's animation: Start requests AttackShoot, and once a dungeon is loaded,
 * Update handles each new requested state once by recording it and writing Max back.
 */
using UnityEngine;

[RequireComponent( typeof( Animator ) )]
public class CAnimatorSFX : CAnimatorController
{
	//==========================================================================
	//
	private void Start()
	{
		base.Start();

		SetAnimState( e_State.AttackShoot );
	}

	//==========================================================================
	//
	private void Update()
	{	
		if( _animator == null )
			return;

		CVisualControl visualControl = (CVisualControl)CSingleton<CClient>.instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
		if( visualControl == null || visualControl.dungeon == null )
			return;

		e_State nextAnimState = GetAnimState();

		// None or an unchanged state is ignored.
		if( nextAnimState != e_State.None && nextAnimState != _previousState )
		{
			_previousState = nextAnimState;
			_returnState   = nextAnimState;

				SetAnimState( e_State.Max );
		}
	}
}

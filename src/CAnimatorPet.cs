/*
 * Drives a pet unit's Animator. SetPetInfo stores the pet and its starting state and must run
 * before Start, which marks the pet for auto respawn and requests that state. Update handles each
 * new state once, playing a sound or scheduling the pet's own state reset. UnBeatableTimeColor
 * blinks the model while the unit's unbeatable time lasts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( Animator ) )]
public class CAnimatorPet : CAnimatorController
{
	CPetInfo			_pet						= null;

	/// <summary>
	/// Seconds gathered since the last blink toggle.
	/// </summary>
	float				_timePlaying				= 0f;
	bool				_bBlinkColorLoad			= false;
	/// <summary>
	/// Set after the alpha has been restored, so the restore runs once per unbeatable period.
	/// </summary>
	private bool		_bSetUnBeatableTimeColorOff = false;

	private	e_State		_autoAnimationState			= e_State.None;

	//=========================================================================
	//	펫 정보를 셋팅함.
	//
	public void SetPetInfo( CPetInfo petInfo, e_State eAuto )
	{
		_autoAnimationState = eAuto;

		_pet = petInfo;
	}

	//==========================================================================
	//
	private void Start()
	{
		base.Start();

		// Start dereferences _pet, so SetPetInfo must have been called first.
		_pet.isAutoRespawn = true;

		SetAnimState( _autoAnimationState );
	}

	//==========================================================================
	//
	public override void ResetAnimSpeed( e_State eState )
	{
		if( _unit == null )
			return;

		// Every state plays at the pet's move speed.
		SetMotionSpeed( eState, _pet.m_fMoveSpeed );
	}


	//==========================================================================
	//
	private void Update()
	{	
		if( _animator == null )
			return;

		CVisualControl visualControl = (CVisualControl)CSingleton<CClient>.instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
		// Nothing is handled until the visual control has a dungeon.
		if( visualControl == null || visualControl.dungeon == null )
			return;
	
		e_State nextAnimState = GetAnimState();
		
		if( nextAnimState != e_State.None && nextAnimState != _previousState )
		{
			_previousState	= nextAnimState;
			_returnState	= nextAnimState;

			// Max is written back and the animator speed is reset to 1, so each state change is
			// handled once.
			SetAnimState( e_State.Max );

			SetSpeed( 1f );

			switch( _previousState )
			{
			case e_State.mon_crying:
				{
					CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
					soundControl.Play( "fx_mon_giant_ent_cry", 1.2f );
					break;
				}
			case e_State.Roll:
			{
				// Roll and Hit hand the state back to the pet after 1.6 s and 0.8 s; the pet is
				// checked again after the wait.
				StartCoroutine( ResetPetAnimState( 1.6f ) );
				break;
			}
			case e_State.Hit:
			{
				StartCoroutine( ResetPetAnimState( 0.8f ) );
				break;
			}
			}
		}
	}
	
	IEnumerator ResetPetAnimState( float delay )
	{
		yield return new WaitForSeconds( delay );

		if( _pet != null )
		{
			_pet.ResetPetAnimState();
		}
	}
	
	//=========================================================================
	//
	private void FixedUpdate()
	{
	}

	//==========================================================================
	//
	public void UnBeatableTimeColor()
	{
		CVisualControl visualControl = (CVisualControl)CSingleton<CClient>.instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
		
		// Blinking only happens in normal dungeons.
		if( visualControl.dungeon.dungeonType != CDefine.DUNGEON_TYPE_NORMAL )
			return;

		if( Time.time < _unit.unitState.unBeatableEndTime )
		{
			_timePlaying += Time.deltaTime;

			// Alpha alternates between 0.55 and 1 each time more than 0.04 s have gathered.
			if( _timePlaying > .04f )
			{
				_timePlaying = 0f;

				if( _bBlinkColorLoad == false )
				{
					CVisualManager visualMgr = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
					visualMgr.SetSkinnedMeshTextureAlpha( _unit.modelObject, "_Color", .55f );
				}
				else
				{
					CVisualManager visualMgr = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
					visualMgr.SetSkinnedMeshTextureAlpha( _unit.modelObject, "_Color", 1f );
				}

				_bBlinkColorLoad = !_bBlinkColorLoad;
			}

			_bSetUnBeatableTimeColorOff = false;
		}
		else if( !_bSetUnBeatableTimeColorOff )
		{
			CVisualManager visualMgr = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
			visualMgr.SetSkinnedMeshTextureAlpha( _unit.modelObject, "_Color", 1f );
			_bSetUnBeatableTimeColorOff = true;
		}
	}    
}

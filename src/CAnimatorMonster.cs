/*
 * Drives a monster, mercenary or object unit's Animator and NavMeshAgent. Start takes the agent
 * from the unit, makes it accelerate at once without braking and requests Spawn. Each frame,
 * Update reads the requested state from GetAnimState and handles each new state once: it resets
 * speeds, plays a motion sound, turns the unit and, for attacks, schedules weapon collision
 * through CalcAttackDecisionTime. ResetAnimSpeed derives both agent speed and animation speed from
 * the unit's animSpeed. Walk and Idle let other code request movement states, and the agent
 * helpers check for a missing or disabled agent first.
 */
using UnityEngine;

[RequireComponent( typeof( Animator ) )]
public class CAnimatorMonster : CAnimatorController
{
	/// <summary>
	/// Copied from the unit in Start and left null for units without an agent; most methods here
	/// check it before use.
	/// </summary>
	private NavMeshAgent _nmaAgent;
	public NavMeshAgent	nmaAgent
	{
		get { return _nmaAgent; }
	}

	//==========================================================================
	//
	public void Start()
	{
		base.Start();

		_nmaAgent = _unit.navMeshAgent;
		// Without an agent, Start returns before requesting Spawn, so such a unit gets no initial
		// state from here.
		if( _nmaAgent == null )
			return;

		// Maximum acceleration and no auto braking make the agent reach its speed at once and hold
		// it up to the destination instead of slowing on approach.
		_nmaAgent.acceleration	= float.MaxValue;
		_nmaAgent.autoBraking	= false;

		// ResetAnimSpeed sets the agent speed to 0 for every state except Walk and Run, so the
		// unit does not travel while Spawn plays.
		SetAnimState( e_State.Spawn );
		ResetAnimSpeed( e_State.Spawn );
	}
	
	//==========================================================================
	// 고스트 같이 등장하는 몬스터는 시작위치와 실제 서버게임에 참여하는 위치가 달라서 실제 위치로 옮김.
	//
	private void WarpToSpawnPosition()
	{
		// Without an agent, neither the facing nor the position is changed.
		if( _nmaAgent == null )
			return;

		// 등장 방향 설정.
		//
		if( _unit.monsterInfo.spawnRotate != Vector3.zero )
			_unit.model.modelParent.transform.rotation = Quaternion.Euler( _unit.monsterInfo.spawnRotate );

		// 소환 위치로 옮김.
		//
		_nmaAgent.Warp( _unit.monsterInfo.sponPosition );
	}

	//==========================================================================
	//
	private void Update()
	{
		if( _unit == null || _animator == null )
			return;

		// The flag is cleared before warping, so one request causes one reset rather than one
		// every frame.
		if( _unit.monsterInfo.resetPosition == true )
		{
			_unit.monsterInfo.resetPosition = false;

			WarpToSpawnPosition();
			
			// Setting the destination to the current model position leaves the agent standing at
			// the new spot instead of resuming the old route. A unit without an agent has no route.
			if( _nmaAgent != null )
			{
				_nmaAgent.ResetPath();
				_nmaAgent.destination = _unit.model.modelParent.transform.position;
			}
		}

		//----------------------------------------------------------------------
		//
		e_State nextAnimState = GetAnimState();

		// Only these three unit types get state handling here; for any other type, Update does
		// nothing after the position reset.
		switch( _unit.unitType )
		{
		case CUnit.e_UnitType.monster:
		case CUnit.e_UnitType.mercenary:// Partner
		case CUnit.e_UnitType.Object:   // NPC_Object
			{
				// This block runs only on a change: None means nothing was requested, and an
				// unchanged state is skipped.
				if( nextAnimState != e_State.None && nextAnimState != _previousState )
				{
					CSoundManager soundMgr = (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );

					// Leaving Attack switches the weapon collider off and zeroes the sub state, so
					// neither carries into the next state.
					if( _previousState == e_State.Attack )
					{
						_unit.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON , false );

						_unit.SetAnimSubState( 0f );
					}

					// Every change restarts the play timer and recomputes animation and move speed
					// for the new state before its own setup.
					_unit.monsterInfo.timePlaying = 0f;

					_unit.ResetAnimSpeed( nextAnimState );
					_unit.ResetMoveSpeed();

					// _previousState is what later frames compare against.
					_previousState = nextAnimState;
					_returnState   = nextAnimState;

					// Idle, Swim, Fly, Walk and Run keep the requested state, while the one-shot
					// states write Max back through SetAnimState after their setup.
					switch( _previousState )
					{
					case e_State.Idle:
						{
							// Idle turns toward the nearest enemy, when one is found, and lets the
							// AI run again.
							CUnitManager unitMgr = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
							
							CUnit nearestEnemy = unitMgr.SearchToNearestEnemy( _unit,false );
							
							if( nearestEnemy != null )
							{
								_unit.SetTargetRotation( this.transform.position, nearestEnemy.moveInfo.position );
							}
							_unit.unitState.isAIStop = false;
						}
						break;
					case e_State.Swim:
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"헤엄", true );
						
						_animator.SetFloat( "fMoveZ", 1f );
						_unit.unitState.isAIStop = false;					
						break;
						
					case e_State.Fly:
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"날기", true );
						
						_animator.SetFloat( "fMoveZ", 1f );
						_unit.unitState.isAIStop = false;					
						break;
						
					case e_State.Walk:
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"걷기", true );

						_animator.SetFloat( "fMoveZ", 1f );
						// Walk and Run set the agent's base offset back to 0, while Swim and Fly
						// leave it unchanged.
						_nmaAgent.baseOffset = 0f;

						_unit.unitState.isAIStop = false;
					
						break;

					case e_State.Run:
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"달리기", true );
						
						_animator.SetFloat( "fMoveZ", 1f );
						_nmaAgent.baseOffset = 0f;

						_unit.unitState.isAIStop = false;

						break;
					case e_State.Attack:
						// The sound key adds the attack sub state plus one, so sub state 1 selects
						// suffix 2.
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"공격"+(int)( GetAnimSubState() + 1f ), false );

						SetAnimState( e_State.Max );

						// The attack faces the unit stored in targetID when that unit still
						// exists, then schedules its weapon collision window.
						CUnitManager unitMgr2 = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
						
						CUnit targetUnit2 = unitMgr2.GetUnit( _unit.monsterInfo.targetID );
						
						if( targetUnit2 != null )
						{
							_unit.SetTargetRotation( this.transform.position, targetUnit2.moveInfo.position );
						}

						CalcAttackDecisionTime();

						break;
					case e_State.mon_crying:
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"소환", false );
						
						SetAnimState( e_State.Max );
						
						// This state faces the user's unit rather than the attack target.
						CUnitManager unitMgr3 = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
						
						CUnit userUnit = unitMgr3.GetUserUnit();
						
						if( userUnit != null )
						{
							_unit.SetTargetRotation( this.transform.position, userUnit.moveInfo.position );
						}
							
						break;
					case e_State.mon_liehit_108:
					case e_State.mon_fall_hit:
					case e_State.Hit:
					case e_State.HitByAttack:
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"피격", false );
						SetAnimState( e_State.Max );
						break;
					case e_State.Die:
						// The unit is marked dead as soon as the Die animation is requested.
						_unit.unitState.isDie = true;
						SetAnimState( e_State.Max );
						
						break;
					case e_State.mon_attackready:
						// The ready state only faces the current target, with no sound.
						CUnitManager unitMgr4 = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
						
						CUnit targetUnit4 = unitMgr4.GetUnit( _unit.monsterInfo.targetID );
						
						if( targetUnit4 != null )
						{
							_unit.SetTargetRotation( this.transform.position, targetUnit4.moveInfo.position );
						}
						SetAnimState( e_State.Max );
						break;
					case e_State.mon_bounce_108:
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"충돌", false );
						SetAnimState( e_State.Max );
						break;
					case e_State.mon_standing_108:
						soundMgr.PlayMotionSound( _unit.unitData.motionSoundName ,"기상", false );
						SetAnimState( e_State.Max );
						break;
						
					// These states need only the one-shot reset, with no sound or rotation.
					case e_State.mon_groggy:
					case e_State.mon_teleport_start:
					case e_State.mon_teleport_end:
					case e_State.mon_fall_start:
					case e_State.mon_fall_end:
					case e_State.mon_defence_start:
					case e_State.mon_defence_mid:
					case e_State.mon_defence_end:
					case e_State.mon_jump_start:
					case e_State.mon_jump_end:
					case e_State.Spawn:
						SetAnimState( e_State.Max );
						break;
					}
				}
				
				// Unlike the block above, this runs every frame, so a moving unit keeps turning
				// toward where its agent is heading.
				switch( _previousState )
				{
				case e_State.Walk:
				case e_State.Run:
				case e_State.Swim:
				case e_State.Fly:
					float distance = Vector3.Distance( _unit.moveInfo.forwardDirection, this.transform.position );
					
					Vector3 targetPos = _unit.GetDestination();
					
					// corners[0] of a NavMeshPath is the agent's own position, so corners[1] is
					// the next turn; with fewer corners, the unit's stored destination is used.
					if( _nmaAgent.hasPath && _nmaAgent.path.corners.Length > 1 )
						targetPos = _nmaAgent.path.corners[ 1 ];
					
					// Turning is skipped while this distance is 0 or while forwardDirection or
					// position is still the zero vector.
					if( distance != 0f && _unit.moveInfo.forwardDirection != Vector3.zero && _unit.moveInfo.position != Vector3.zero )
						_unit.SetTargetRotation( this.transform.position, targetPos );
					
					break;
				}
			}
			break;
		}
	}
	
	//==========================================================================
	//
	public void SetDestination( Vector3 pos )
	{
		if( _nmaAgent == null || !_nmaAgent.enabled )
			return;
		
		// A destination equal to the current one is ignored, so repeated calls with the same point
		// do not start a new path computation.
		if( _nmaAgent.destination == pos )
			return;
					
		_nmaAgent.SetDestination( pos );
	}

	//==========================================================================
	//
	public override void ResetAnimSpeed( e_State eState )
	{
		if( _unit == null )
			return;
		
		// The agent speed starts at 0, and only Walk and Run set it, so every other state leaves
		// the agent standing.
		float speed     = _unit.animSpeed;
		float nmaSpeed  = 0f;
		
		if( HitMotion( eState ) && _unit.unitData.hitMotionSpeed != 0f )
		{
			// A hit motion with a configured hitMotionSpeed plays at 1 when the sub state is above
			// 0, and otherwise at that configured speed.
			speed = ( GetAnimSubState() > 0f ) ? 1f : _unit.unitData.hitMotionSpeed;
		}
		else if( eState == e_State.Walk )
		{
			// For example, animSpeed 2 and walkSpeedRate 0.5 give an agent speed of 1 and an
			// animation speed of 2 × 1.5 = 3; Run works the same with runSpeedRate.
			nmaSpeed = speed * _unit.unitData.walkSpeedRate;
			
			speed *= _unit.unitData.walkSpeedRate + 1f;
		}
		else if( eState == e_State.Run )
		{
			nmaSpeed = speed * _unit.unitData.runSpeedRate;
			
			speed *= _unit.unitData.runSpeedRate + 1f;
		}
		else if( _unit.monsterInfo.motionChange.useChange )
		{
			if( _unit.monsterInfo.motionChange.changeSpeed != 0f )
			{
				if( eState == _unit.monsterInfo.motionChange.toState && GetAnimSubState() == _unit.monsterInfo.motionChange.toSubState )
				{
					speed *= _unit.monsterInfo.motionChange.changeSpeed;
					
					_unit.monsterInfo.motionChange.Clear();
				}
			}
		}

		// The agent speed is written for every state, so switching from Walk or Run to any other
		// state stops the agent.
		SetNavMeshAgentSpeed( nmaSpeed );
		SetMotionSpeed( eState, speed );
	}

	//==========================================================================
	//
	public Vector3 GetDestination()
	{
		// With no enabled agent, the zero vector is returned in place of a destination.
		if( _nmaAgent == null || !_nmaAgent.enabled )
			return Vector3.zero;
		
		return _nmaAgent.destination;
	}

	//==========================================================================
	//
	protected bool AgentDone()
	{
		// Done means the path is computed and the remaining distance is within the stopping
		// distance; neither helper checks for a null agent.
		return ( !_nmaAgent.pathPending && AgentStopping() );
	}
	
	protected bool AgentStopping()
	{
		return ( _nmaAgent.remainingDistance <= _nmaAgent.stoppingDistance );
	}

	//==========================================================================
	//
	public float GetStoppingDistance()
	{
		if( _nmaAgent == null )
			return 0f;
		
		return _nmaAgent.stoppingDistance;
	}

	public void SetNavMeshAgentSpeed( float speed )
	{
		if( _nmaAgent == null )
			return;
		
		_nmaAgent.speed = speed;
	}
		
	//==========================================================================
	//
	public bool NavMeshAgentEnable()
	{
		// A unit without an agent reports false.
		if( _nmaAgent == null )
			return false;
		
		return _nmaAgent.enabled;
	}

	//==========================================================================
	//
	public void NavMeshAgentEnable( bool enable )
	{
		if( _nmaAgent == null )
			return;
		
		_nmaAgent.enabled = enable;
	}

	//==========================================================================
	//
	public void Walk( bool bNoMemory = false )
	{
		// Maps the configured walk mode to a state and fMoveSpeed: the run mode requests Idle with
		// fMoveSpeed 1, and the others use their own state with 0. A mode not listed changes
		// nothing.
		switch( _unit.monsterInfo.walkState )
		{
		case CMonsterInfo.e_WalkState.walk:
			SetAnimState( e_State.Walk, bNoMemory );
			
			if( _animator != null )
			{
				_animator.SetFloat( "fMoveSpeed", 0f );
			}
			break;
		case CMonsterInfo.e_WalkState.run:
			SetAnimState( e_State.Idle, bNoMemory );
			
			if( _animator != null )
			{
				_animator.SetFloat( "fMoveSpeed", 1f );
			}
			break;
		case CMonsterInfo.e_WalkState.swim:
			SetAnimState( e_State.Swim, bNoMemory );
			
			if( _animator != null )
			{
				_animator.SetFloat( "fMoveSpeed", 0f );
			}
			break;
		case CMonsterInfo.e_WalkState.fly:
			SetAnimState( e_State.Fly, bNoMemory );
			
			if( _animator != null )
			{
				_animator.SetFloat( "fMoveSpeed", 0f );
			}
			break;
		}
	}

	//==========================================================================
	//
	public void Idle( bool bNoMemory = false )
	{
		SetAnimState( e_State.Idle, bNoMemory );
		
		if( _animator != null )
		{
			_animator.SetFloat( "fMoveSpeed", 0f );
		}

		// animation speed를 0으로 줘도 nav 가 강제로 앞으로 전진한다. 그래서 에이전트를 disable,enable 해줌으로서
		// 전진을 리셋한다.
		// unity 5월 말 버전에서 확인.
		if( _nmaAgent != null && _nmaAgent.enabled == true )
		{
			_nmaAgent.enabled = false;
			_nmaAgent.enabled = true;
		}
	}

	//==========================================================================
	//
	private void CalcAttackDecisionTime()
	{
		//예외처리 : rushend는 피격으로 끝나는것이 정상임.
		CMonsterSkillRushEndDisappear skillInfoRushEnd = (CMonsterSkillRushEndDisappear)_unit.monsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.rushEndDisappear );
		// A monster with any rush or jump skill returns here, so no collision window is scheduled
		// and the weapon collider is not switched off by this method.
		if( skillInfoRushEnd != null ) return;
		
		CMonsterSkillRushAttackEndDisappear skillInfoRushAttackEnd = (CMonsterSkillRushAttackEndDisappear)_unit.monsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.rushAttackEndDisappear );
		if( skillInfoRushAttackEnd != null ) return;
		
		CMonsterSkillRushAttack skillInfoRushAttckEnd = (CMonsterSkillRushAttack)_unit.monsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.rushAttack );
		if( skillInfoRushAttckEnd != null ) return;
		
		CMonsterSkillRushReturn skillInfoRushReturn = (CMonsterSkillRushReturn)_unit.monsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.rushReturn );
		if( skillInfoRushReturn != null ) return;
		
		CMonsterSkillRushAction skillInfoRushAction = (CMonsterSkillRushAction)_unit.monsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.rushAction );
		if( skillInfoRushAction != null ) return;
		
		CMonsterSkillJump skillInfoJumpFall = (CMonsterSkillJump)_unit.monsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.jump );
		if( skillInfoJumpFall != null ) return;
		
		// The weapon starts off, and two triggers then switch it on at the start time and off at
		// the end time.
		_unit.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON , false );
		
		CTriggerManager triggerMgr = (CTriggerManager)Manager( CManager.EManagerID.MI_TRIGGER_MANAGER );
		
		float time;
		
		// A throw-stone skill supplies its own timings; otherwise the monster's attackInfo is
		// used.
		CMonsterSkillThrowStone skillInfoStone = (CMonsterSkillThrowStone)_unit.monsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.throwStone );
		
		if( skillInfoStone != null )
		{
			// Timings are divided by the animator speed to get seconds from now, so a start of 0.3
			// at speed 1.5 becomes 0.2 s. At speed 0 the raw value is used, which avoids dividing
			// by zero.
			if( _animator.speed != 0f )
				time = skillInfoStone.info.attackEnableTime_Start / _animator.speed;
			else
				time = skillInfoStone.info.attackEnableTime_Start;
			
			triggerMgr.CreateTrigger( new CTriggerEnableCollision( Time.time + time, 0f, _unit.uniqueID , CCollisionProcess.e_CollisionPart.WEAPON , true ) );
			
			if( _animator.speed != 0f )
				time = skillInfoStone.info.attackEnableTime_End / _animator.speed;
			else
				time = skillInfoStone.info.attackEnableTime_End;
			
			triggerMgr.CreateTrigger( new CTriggerEnableCollision( Time.time + time, 0f, _unit.uniqueID , CCollisionProcess.e_CollisionPart.WEAPON, false ) );
		}
		else
		{
			if( _animator.speed != 0f )
				time = _unit.monsterInfo.attackInfo.attackEnableTime_Start / _animator.speed;
			else
				time = _unit.monsterInfo.attackInfo.attackEnableTime_Start;
			
			triggerMgr.CreateTrigger( new CTriggerEnableCollision( Time.time + time, 0f, _unit.uniqueID, CCollisionProcess.e_CollisionPart.WEAPON, true ) );
			
			if( _animator.speed != 0f )
				time = _unit.monsterInfo.attackInfo.attackEnableTime_End / _animator.speed;
			else
				time = _unit.monsterInfo.attackInfo.attackEnableTime_End;
			
			triggerMgr.CreateTrigger( new CTriggerEnableCollision( Time.time + time, 0f, _unit.uniqueID, CCollisionProcess.e_CollisionPart.WEAPON, false ) );
		}
	}
}

using UnityEngine;

/// <summary>
/// A unit of the game: the player's character, a monster, a partner or an object. Its model is the
/// visual's object; its animator controller drives the model's Animator.
/// </summary>
public class CUnit
{
	public enum e_UnitType
	{
		user,
		monster,
		mercenary,
		Object,
	}

	// Where the unit is and which way it faces, read from its model.
	public class CMoveInfo
	{
		CUnit m_cUnit;

		public CMoveInfo( CUnit unit ) { m_cUnit = unit; }

		public Vector3 position { get { return m_cUnit.modelObject.transform.position; } }
		public Vector3 forwardDirection { get { return m_cUnit.modelObject.transform.rotation * Vector3.forward; } }
	}

	public class CUnitState
	{
		public bool isAIStop = false;
		public bool isDie = false;
		// Until this time the unit takes no damage.
		public float unBeatableEndTime = 0f;
	}

	// The unit's table values: its motion sounds, and its speeds as rates of the animation speed.
	public class CUnitData
	{
		public string motionSoundName = string.Empty;
		public float hitMotionSpeed = 0f;
		public float walkSpeedRate = 1f;
		public float runSpeedRate = 2f;
		public float moveSpeed = 1f;
	}

	public e_UnitType unitType;
	public string name;
	public CPlayerInfo property;
	public int uniqueID;
	public bool canDestroy = false;
	// Set once the animator has the unit idle, ready for the lobby's motions.
	public bool m_bHasIdle = false;

	public CVisual visual;
	public CAnimatorController animator;
	public CMonsterInfo monsterInfo = new CMonsterInfo();
	public CUnitState unitState = new CUnitState();
	public CUnitData unitData = new CUnitData();
	public CMoveInfo moveInfo;

	// The animation speed rate, and the speed the unit moves at.
	public float animSpeed = 1f;
	public float moveSpeed = 0f;

	public CUnit()
	{
		moveInfo = new CMoveInfo( this );
	}

	public CVisual model { get { return visual; } }
	public GameObject modelObject { get { return visual.objVisual; } }
	public CAnimatorController m_MainObject { get { return animator; } }
	public NavMeshAgent navMeshAgent { get { return modelObject.GetComponent<NavMeshAgent>(); } }

	// Enters the unit in the scene's units, which gives it its unique ID.
	public void InitUnit()
	{
		( (CUnitManager)CManager.Get( CManager.EManagerID.MI_UNIT_MANAGER ) ).AddUnit( this );
	}

	public CAnimatorUser GetAnimatorUser()
	{
		return animator as CAnimatorUser;
	}

	public void SetAnimState( CAnimatorController.e_State eState, bool bNoMemory, bool bResetSubState )
	{
		animator.SetAnimState( eState, bNoMemory, bResetSubState );
	}

	public void SetAnimSubState( float fSubState )
	{
		animator.SetAnimSubState( fSubState );
	}

	public void ResetAnimSpeed( CAnimatorController.e_State eState )
	{
		animator.ResetAnimSpeed( eState );
	}

	public void ResetMoveSpeed()
	{
		moveSpeed = unitData.moveSpeed * animSpeed;
	}

	public Vector3 GetDestination()
	{
		return navMeshAgent.destination;
	}

	// Turns the model on the ground to face the target from the position.
	public void SetTargetRotation( Vector3 position, Vector3 target )
	{
		Vector3 direction = target - position;
		direction.y = 0f;

		if( direction != Vector3.zero )
			model.modelParent.transform.rotation = Quaternion.LookRotation( direction );
	}

	// Turns the colliders of the part on or off.
	public void EnableCollision( CCollisionProcess.e_CollisionPart ePart, bool bEnable )
	{
		foreach( CCollisionProcess process in modelObject.GetComponentsInChildren<CCollisionProcess>( true ) )
		{
			if( process.collisionPart == ePart )
				process.GetComponent<Collider>().enabled = bEnable;
		}
	}
}

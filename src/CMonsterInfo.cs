using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a monster unit knows of its place in the match: where it spawns, how it walks, whom it
/// attacks and when its weapon hits, and its skills.
/// </summary>
public class CMonsterInfo
{
	public enum e_WalkState
	{
		walk,
		run,
		swim,
		fly,
	}

	// One motion played at another speed: the next time the state and sub state are set up.
	public class CMotionChange
	{
		public bool useChange = false;
		public float changeSpeed = 0f;
		public CAnimatorController.e_State toState = CAnimatorController.e_State.None;
		public float toSubState = 0f;

		public void Clear()
		{
			useChange = false;
			changeSpeed = 0f;
			toState = CAnimatorController.e_State.None;
			toSubState = 0f;
		}
	}

	// Seconds of the attack motion (at speed 1) at which the weapon starts and stops hitting.
	public class CAttackInfo
	{
		public float attackEnableTime_Start = 0f;
		public float attackEnableTime_End = 0f;
	}

	public Vector3 spawnRotate = Vector3.zero;
	public Vector3 sponPosition = Vector3.zero;
	// Asks the animator to move the unit to its spawn position.
	public bool resetPosition = false;
	// Seconds the current state has played.
	public float timePlaying = 0f;
	public int targetID = 0;
	public e_WalkState walkState = e_WalkState.walk;
	public CMotionChange motionChange = new CMotionChange();
	public CAttackInfo attackInfo = new CAttackInfo();
	public List<CMonsterSkill> lstSkill = new List<CMonsterSkill>();

	// The monster's skill of the type, or null.
	public CMonsterSkill GetHaveMonsterSkill( stMonsterSkill.e_Type eType )
	{
		return lstSkill.Find( s => s.skill.Type == eType );
	}
}

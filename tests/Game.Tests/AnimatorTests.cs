/*
 * Tests that drive the monster, pet and SFX animator controllers frame by frame with
 * FrameDriver.Step and check the result through the model's Animator, its nav agent, a weapon
 * collider and the unit's move info. Each test builds its units with MakeUnit, which records their
 * GameObjects so that Dispose can destroy them. A requested state shows in the Animator's
 * "iAnimState" integer until the controller takes it up, and after that the tests expect
 * e_State.Max. The visual control is a singleton, so tests that change its dungeon put it back in
 * a finally block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using e_State = CAnimatorController.e_State;
using Object = UnityEngine.Object;

public class AnimatorTests : IDisposable
{
	/// <summary>
	/// Holds every GameObject that MakeUnit creates. xUnit makes a new instance for each test, so
	/// the list only ever holds the current test's objects.
	/// </summary>
	readonly List<GameObject> m_objects = new List<GameObject>();

	/// <summary>
	/// The list is still empty here, so this call only destroys a "Manager" object that an earlier
	/// test left in the scene.
	/// </summary>
	public AnimatorTests() { Dispose(); }

	public void Dispose()
	{
		m_objects.ForEach(Object.DestroyImmediate);
		Object.DestroyImmediate(GameObject.Find("Manager"));
	}

	// A unit at pos entered in the scene's units; with T, its model carries that animator (and a nav agent).
	CUnit MakeUnit<T>(CUnit.e_UnitType type, Vector3 pos) where T : CAnimatorController
	{
		var go = new GameObject(type.ToString());
		m_objects.Add(go);
		go.transform.position = pos;
		var unit = new CUnit { unitType = type, visual = new CVisual { objVisual = go } };
		unit.InitUnit();
		// When T is the base CAnimatorController, the unit gets no animator and no agent. It is
		// only a registered unit to stand near, face or target, like the user in the first test.
		if (typeof(T) == typeof(CAnimatorController))
			return unit;
		go.AddComponent<NavMeshAgent>();
		unit.animator = go.AddComponent<T>();
		// This links the new animator back to the unit that owns the model.
		unit.animator.SetUnit(unit);
		return unit;
	}

	/// <summary>
	/// Reads the integer the controller writes into the Animator. The value is the requested state
	/// while it waits and e_State.Max once the state has been taken up.
	/// </summary>
	static e_State State(CUnit unit) { return (e_State)unit.modelObject.GetComponent<Animator>().GetInteger("iAnimState"); }

	/// <summary>
	/// The default frame is 0.25 s, so Steps(4) advances one second of game time.
	/// </summary>
	static void Steps(int count, float delta = 0.25f) { for (int i = 0; i < count; i++) FrameDriver.Step(delta); }

	/// <summary>
	/// The weapon is a child of the model that carries a CCollisionProcess. The tests read its
	/// BoxCollider's enabled flag as the attack window being open or shut.
	/// </summary>
	static Collider Weapon(CUnit unit)
	{
		var weapon = new GameObject("weapon");
		weapon.transform.parent = unit.modelObject.transform;
		weapon.AddComponent<CCollisionProcess>();
		return weapon.AddComponent<BoxCollider>();
	}

	[Fact]
	public void MonsterSpawnsWalksToItsDestinationAttacksInItsWindowAndIdles()
	{
		// The user at z 10 is the only enemy in the scene. Idle turns the monster toward it, and
		// the attack targets its uniqueID.
		CUnit user = MakeUnit<CAnimatorController>(CUnit.e_UnitType.user, new Vector3(0f, 0f, 10f));
		CUnit unit = MakeUnit<CAnimatorMonster>(CUnit.e_UnitType.monster, new Vector3(1f, 0f, 0f));
		var monster = (CAnimatorMonster)unit.animator;
		Animator animator = monster.GetComponent<Animator>();
		Collider weapon = Weapon(unit);
		unit.unitData.walkSpeedRate = 2f;

		Steps(1);   // Spawn is set and taken up at once
		Assert.Equal(e_State.Max, State(unit));
		Assert.Equal(float.MaxValue, unit.navMeshAgent.acceleration);

		monster.SetDestination(new Vector3(1f, 0f, 4f));
		monster.Walk();
		Steps(1);
		Assert.Equal(2f, monster.nmaAgent.speed);   // animSpeed 1 x walkSpeedRate 2; the clip plays at 3
		Assert.Equal(3f, animator.speed);
		Assert.Equal(1f, animator.GetFloat("fMoveZ"));
		// Together with the step before, eight frames of 0.25 s make 2 s, the time the 4 m path
		// from z 0 to z 4 takes at speed 2.
		Steps(7);
		Assert.True(unit.moveInfo.position == new Vector3(1f, 0f, 4f));
		Assert.True(unit.moveInfo.forwardDirection == Vector3.forward);   // faced the path's next corner

		monster.Idle();
		Steps(1);
		Assert.Equal(0f, monster.nmaAgent.speed);
		Vector3 toUser = user.moveInfo.position - unit.moveInfo.position;
		// The expected facing is the unit vector toward the user, from (1,0,0) toward (0,0,10).
		Assert.True(unit.moveInfo.forwardDirection == toUser * (1f / toUser.magnitude));   // turned to the nearest enemy

		unit.monsterInfo.targetID = user.uniqueID;
		unit.monsterInfo.attackInfo.attackEnableTime_Start = 0.3f;
		unit.monsterInfo.attackInfo.attackEnableTime_End = 0.9f;
		monster.SetAnimState(e_State.Attack);
		var open = new List<bool>();
		// The weapon is sampled five times, a quarter second apart. Only the third and fourth
		// samples fall inside the 0.3 to 0.9 s window set above.
		for (int i = 0; i < 5; i++) { FrameDriver.Step(0.25f); open.Add(weapon.enabled); }
		Assert.Equal(new[] { false, false, true, true, false }, open);

		monster.SetAnimState(e_State.Attack, true);   // the same state again, forgetting the last
		unit.SetAnimSubState(1f);
		// After the state is taken up afresh with sub state 1, the window is expected to be open
		// again three frames later.
		Steps(3);
		Assert.True(weapon.enabled);
		monster.Idle();
		Steps(1);   // leaving the attack closes the weapon and clears the sub state
		Assert.False(weapon.enabled);
		Assert.Equal(0f, monster.GetAnimSubState());
	}

	[Fact]
	public void AttackWindowFollowsAThrowAndTheAnimationSpeedAndARushOrJumpSkillHasNone()
	{
		CUnit unit = MakeUnit<CAnimatorMonster>(CUnit.e_UnitType.monster, new Vector3(1f, 0f, 0f));
		Collider weapon = Weapon(unit);
		unit.animSpeed = 2f;
		// The monster's own window would end at 10 s. The 0.7 s close seen below therefore shows
		// that the throw skill's window is the one used.
		unit.monsterInfo.attackInfo.attackEnableTime_End = 10f;
		var stone = new CMonsterSkillThrowStone { skill = new stMonsterSkill { Type = stMonsterSkill.e_Type.throwStone } };
		stone.info.attackEnableTime_Start = 0.6f;   // 0.3 s at speed 2
		stone.info.attackEnableTime_End = 1.4f;     // 0.7 s
		unit.monsterInfo.lstSkill.Add(stone);
		Steps(1);

		unit.animator.SetAnimState(e_State.Attack);
		var open = new List<bool>();
		for (int i = 0; i < 4; i++) { FrameDriver.Step(0.25f); open.Add(weapon.enabled); }
		// Four samples a quarter second apart: only the third falls inside 0.3 to 0.7 s, the skill
		// times halved by animSpeed 2.
		Assert.Equal(new[] { false, false, true, false }, open);

		unit.monsterInfo.lstSkill.Add(new CMonsterSkillJump { skill = new stMonsterSkill { Type = stMonsterSkill.e_Type.jump } });
		// The collider is opened by hand so that any window the controller made would show up as a
		// change.
		weapon.enabled = true;
		unit.animator.SetAnimState(e_State.Attack, true);
		Steps(4);
		Assert.True(weapon.enabled);   // no window is made, the collider stays as it was
	}

	[Fact]
	public void HitsPlayAtTheHitSpeedOnlyFirstAndAMotionChangeIsUsedOnce()
	{
		CUnit unit = MakeUnit<CAnimatorMonster>(CUnit.e_UnitType.monster, new Vector3(1f, 0f, 0f));
		Animator animator = unit.modelObject.GetComponent<Animator>();
		// The first hit is expected to play at this speed.
		unit.unitData.hitMotionSpeed = 0.5f;
		Steps(1);

		unit.animator.SetAnimState(e_State.Hit);
		Steps(1);
		Assert.Equal(0.5f, animator.speed);
		unit.SetAnimState(e_State.HitByAttack, false, false);
		unit.SetAnimSubState(1f);
		Steps(1);
		// The later HitByAttack with sub state 1 plays at 1, so the hit speed applied only to the
		// first hit.
		Assert.Equal(1f, animator.speed);

		CMonsterInfo.CMotionChange change = unit.monsterInfo.motionChange;
		change.useChange = true;
		change.changeSpeed = 3f;
		change.toState = e_State.mon_groggy;
		unit.SetAnimState(e_State.mon_groggy, false, true);   // the sub state goes back to 0
		Steps(1);
		Assert.Equal(3f, animator.speed);
		// Taking up the change turns useChange off, so the next groggy plays at the normal speed.
		Assert.False(change.useChange);
		unit.SetAnimState(e_State.mon_groggy, true, false);   // taken up again though the same
		Steps(1);
		Assert.Equal(1f, animator.speed);
	}

	[Fact]
	public void RunningIsIdleAtMoveSpeedOneAndAResetWarpsToTheSpawnPosition()
	{
		CUnit objectUnit = MakeUnit<CAnimatorMonster>(CUnit.e_UnitType.Object, new Vector3(3f, 0f, 0f));
		// Without an agent a reset has nothing to warp. The unit stays where it is, and the
		// requested state is still taken up in the same frame.
		Object.DestroyImmediate(objectUnit.navMeshAgent);   // an object unit has no agent: a reset leaves it where it is
		Steps(1);
		objectUnit.monsterInfo.resetPosition = true;
		objectUnit.SetAnimState(e_State.mon_groggy, false, false);
		Steps(1);
		Assert.Equal(e_State.Max, State(objectUnit));   // the frame goes on past the reset

		CUnit unit = MakeUnit<CAnimatorMonster>(CUnit.e_UnitType.mercenary, new Vector3(1f, 0f, 0f));
		var monster = (CAnimatorMonster)unit.animator;
		Steps(1);

		unit.monsterInfo.walkState = CMonsterInfo.e_WalkState.run;
		monster.Walk();
		Assert.Equal(e_State.Idle, State(unit));
		// Run is expected to show as Idle with the move-speed float at 1.
		Assert.Equal(1f, unit.modelObject.GetComponent<Animator>().GetFloat("fMoveSpeed"));

		unit.monsterInfo.sponPosition = new Vector3(5f, 0f, 5f);
		// Turning the forward axis 90 degrees about y gives +x, the (1,0,0) checked below.
		unit.monsterInfo.spawnRotate = new Vector3(0f, 90f, 0f);
		unit.monsterInfo.resetPosition = true;
		Steps(1);
		Assert.False(unit.monsterInfo.resetPosition);
		Assert.True(unit.moveInfo.position == new Vector3(5f, 0f, 5f));
		// The agent's destination is also set to the spawn point, so the unit does not walk back
		// to where it was.
		Assert.True(monster.GetDestination() == new Vector3(5f, 0f, 5f));
		Assert.True(unit.moveInfo.forwardDirection == new Vector3(1f, 0f, 0f));
	}

	[Fact]
	public void PetLatchesItsStatesResetsAfterARollOrAHitAndBlinksWhileUnbeatable()
	{
		// This loads the sound table, so the cry state can find its "fx_mon_giant_ent_cry" clip.
		CSingleton<CClient>.It.Control(CControl.EControlID.CI_SOUND_CONTROL).Init();   // the sound table, as the start loads it
		CUnit unit = MakeUnit<CAnimatorPet>(CUnit.e_UnitType.mercenary, new Vector3(1f, 0f, 0f));
		var pet = (CAnimatorPet)unit.animator;
		// This move speed is what ResetAnimSpeed(Walk) later writes to the Animator, as checked
		// further down.
		var info = new CPetInfo { visual = unit.visual, animator = pet, m_fMoveSpeed = 1.5f };
		pet.SetPetInfo(info, e_State.mon_crying);
		var skin = new GameObject("skin").AddComponent<SkinnedMeshRenderer>();
		skin.transform.parent = unit.modelObject.transform;

		Steps(1, 0.5f);
		Assert.True(info.isAutoRespawn);
		Assert.Equal(e_State.Max, State(unit));   // crying is taken up once
		Assert.Contains(Resources.FindObjectsOfTypeAll(typeof(AudioSource)), s => ((AudioSource)s).clip?.name == "fx_mon_giant_ent_cry");

		pet.SetAnimState(e_State.Roll);
		Steps(4, 0.5f);
		Assert.Equal(e_State.Max, State(unit));
		Steps(1, 0.5f);   // 1.6 s after the roll
		Assert.Equal(e_State.Idle, State(unit));
		Steps(1, 0.5f);
		pet.SetAnimState(e_State.Hit);
		Steps(2, 0.5f);
		Assert.Equal(e_State.Max, State(unit));
		Steps(1, 0.5f);   // 0.8 s after the hit
		Assert.Equal(e_State.Idle, State(unit));

		pet.ResetAnimSpeed(e_State.Walk);
		Assert.Equal(1.5f, pet.GetComponent<Animator>().speed);

		// Unbeatable for 0.2 s: seven steps of 0.03 s reach 0.21 s, so the last sample is taken
		// after the end.
		unit.unitState.unBeatableEndTime = Time.time + 0.2f;
		var alpha = new List<float>();
		for (int i = 0; i < 7; i++)
		{
			FrameDriver.Step(0.03f);
			pet.UnBeatableTimeColor();
			alpha.Add(skin.material.GetColor("_Color").a);
		}
		Assert.Equal(new[] { 1f, 0.55f, 0.55f, 1f, 1f, 0.55f, 1f }, alpha);   // flips each 0.04 s, then stays 1
	}

	[Fact]
	public void PetBlinksOnlyInANormalDungeon()
	{
		CUnit unit = MakeUnit<CAnimatorPet>(CUnit.e_UnitType.mercenary, new Vector3(1f, 0f, 0f));
		var pet = (CAnimatorPet)unit.animator;
		pet.SetPetInfo(new CPetInfo { visual = unit.visual, animator = pet }, e_State.Idle);
		var skin = new GameObject("skin").AddComponent<SkinnedMeshRenderer>();
		skin.transform.parent = unit.modelObject.transform;
		var visual = (CVisualControl)CSingleton<CClient>.It.Control(CControl.EControlID.CI_VISUAL_CONTROL);
		unit.unitState.unBeatableEndTime = Time.time + 1f;
		// Any type other than DUNGEON_TYPE_NORMAL counts as not normal. The finally block restores
		// it because the control is shared with other tests.
		visual.dungeon.dungeonType = CDefine.DUNGEON_TYPE_NORMAL + 1;
		try
		{
			FrameDriver.Step(0.05f);
			pet.UnBeatableTimeColor();
			Assert.Equal(1f, skin.material.GetColor("_Color").a);
		}
		finally { visual.dungeon.dungeonType = CDefine.DUNGEON_TYPE_NORMAL; }
	}

	[Fact]
	public void SfxLatchesANewStateOnlyInADungeon()
	{
		CUnit unit = MakeUnit<CAnimatorSFX>(CUnit.e_UnitType.Object, new Vector3(1f, 0f, 0f));
		Steps(1);
		Assert.Equal(e_State.Max, State(unit));   // AttackShoot from Start, taken up

		var visual = (CVisualControl)CSingleton<CClient>.It.Control(CControl.EControlID.CI_VISUAL_CONTROL);
		CVisualControl.CDungeon dungeon = visual.dungeon;
		// With no dungeon the SFX controller is expected to leave a new state waiting. The finally
		// block puts the dungeon back even if the assertion fails.
		visual.dungeon = null;
		try
		{
			unit.animator.SetAnimState(e_State.Hit);
			Steps(1);
			Assert.Equal(e_State.Hit, State(unit));   // outside a dungeon it waits
		}
		finally { visual.dungeon = dungeon; }
		// With the dungeon restored, the waiting Hit is taken up on the next frame.
		Steps(1);
		Assert.Equal(e_State.Max, State(unit));
	}
}

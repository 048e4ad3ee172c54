using UnityEngine;

/// <summary>
/// A unit in the scene: its kind, stats, model and animator.
/// </summary>
public class CUnit
{
	public enum e_UnitType
	{
		user,
	}

	public class CUnitState
	{
		public float unBeatableEndTime;
	}

	public e_UnitType unitType;
	public CPlayerInfo property;
	public string name;
	public CVisual visual;
	public CAnimatorUser animator;
	public CUnitState unitState;
	// A unit reused from an earlier scene may be destroyed with it.
	public bool canDestroy;

	public GameObject modelObject { get { return visual.objVisual; } }

	public void InitUnit()
	{
		unitState = new CUnitState();
	}

	public CAnimatorUser GetAnimatorUser()
	{
		return animator;
	}
}

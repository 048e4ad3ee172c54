/// <summary>
/// The player's animator.
/// </summary>
public class CAnimatorUser : CAnimatorController
{
	public void SetUnit(CUnit unit)
	{
		_unit = unit;
	}
}

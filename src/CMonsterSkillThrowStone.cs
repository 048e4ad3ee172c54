/// <summary>
/// The monster skill of type throwStone: a throw whose hit window replaces the attack's.
/// </summary>
public class CMonsterSkillThrowStone : CMonsterSkill
{
	public CMonsterInfo.CAttackInfo info = new CMonsterInfo.CAttackInfo();
}

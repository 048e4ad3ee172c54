/// <summary>
/// The monster skill of type rushAttackEndDisappear.
/// </summary>
public class CMonsterSkillRushAttackEndDisappear : CMonsterSkill
{
}

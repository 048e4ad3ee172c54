/// <summary>
/// The monster skill of type rushAttack.
/// </summary>
public class CMonsterSkillRushAttack : CMonsterSkill
{
}

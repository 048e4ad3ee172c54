/// <summary>
/// The monster skill of type rushReturn.
/// </summary>
public class CMonsterSkillRushReturn : CMonsterSkill
{
}

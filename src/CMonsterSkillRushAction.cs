/// <summary>
/// The monster skill of type rushAction.
/// </summary>
public class CMonsterSkillRushAction : CMonsterSkill
{
}

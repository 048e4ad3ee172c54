/// <summary>
/// The monster skill of type rushEndDisappear.
/// </summary>
public class CMonsterSkillRushEndDisappear : CMonsterSkill
{
}

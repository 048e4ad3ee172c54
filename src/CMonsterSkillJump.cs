/// <summary>
/// The monster skill of type jump.
/// </summary>
public class CMonsterSkillJump : CMonsterSkill
{
}

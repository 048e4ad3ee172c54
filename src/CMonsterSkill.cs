/// <summary>
/// A skill of a monster: its row of the skill table. Each skill type with its own behaviour has
/// its subclass.
/// </summary>
public class CMonsterSkill
{
	public stMonsterSkill skill;
}

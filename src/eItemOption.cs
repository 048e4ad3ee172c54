/// <summary>
/// The extra option an item can carry.
/// </summary>
public enum eItemOption
{
	none,
	damage_up,
	damage_down,
	hp_up,
	critical_rate,
	critical_damage,
	aim_speed,
	skill_damage_up,
}

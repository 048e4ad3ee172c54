/// <summary>
/// What a reward or a mail gives.
/// </summary>
public enum eContentType
{
	weapon,
	armor,
	weapon_costume,
	armor_costume,
	pet,
	skill,
	gold,
	cash,
	life,
}

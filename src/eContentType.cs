/// <summary>
/// What a reward or a mail gives. A lottery slot's contents part is this value: the reward board
/// builds its decoys of parts 0..2 from the weapon, armor and necklace items and its bonus cards
/// of parts 3..5 from an amount.
/// </summary>
public enum eContentType
{
	weapon,
	armor,
	skill,
	gold,
	cash,
	life,
	weapon_costume,
	armor_costume,
	pet,
}

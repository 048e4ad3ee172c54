/// <summary>
/// The item row of a pet, with the path of the pet's model.
/// </summary>
public class CItemInfoPet : CItemInfo
{
	public string pathName;
}

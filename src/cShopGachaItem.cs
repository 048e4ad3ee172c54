/// <summary>
/// A gacha item on sale (CUI.m_lstGachaItem).
/// </summary>
public class cShopGachaItem
{
}

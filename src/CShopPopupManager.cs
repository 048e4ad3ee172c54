/// <summary>
/// The life, gold and cash shops: which is open on which screen, buying a product of it, and
/// sending the store's receipt of a cash purchase to the game server.
/// </summary>
public class CShopPopupManager
{
	public enum E_SHOP
	{
		NONE,
		LIFE,
		GOLD,
		CASH,
	}

	public static CShopPopupManager Instance { get { return CSingleton<CShopPopupManager>.ࢇ; } }
	public static CShopPopupManager instance { get { return Instance; } }
	public static CShopPopupManager gkx { get { return Instance; } }

	public E_SHOP m_eOpenShop = E_SHOP.NONE;
	public CUI m_cUI;

	public void BuildLifeShopPopup(CUI ui) { m_eOpenShop = E_SHOP.LIFE; m_cUI = ui; }
	public void BuildGoldShopPopup(CUI ui) { m_eOpenShop = E_SHOP.GOLD; m_cUI = ui; }
	public void BuildCashShopPopup(CUI ui) { m_eOpenShop = E_SHOP.CASH; m_cUI = ui; }

	static GameServer.CGameClient GameClient()
	{
		return CSingleton<CNetClient>.ࢇ.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
	}

	// Buys the product (a stShopPrice of the open shop); cash goes through the store first.
	public void SendPacketByType(CUI ui, object data)
	{
		int nIndex = ((stShopPrice)data).index;
		switch( m_eOpenShop )
		{
			case E_SHOP.LIFE: GameClient().SendC_GS_SHOP_LIFE(nIndex); break;
			case E_SHOP.GOLD: GameClient().SendC_GS_SHOP_GOLD(nIndex); break;
			case E_SHOP.CASH: GameClient().SendC_GS_SHOP_PURCHASE(nIndex); break;
		}
	}

	/// <summary>
	/// The store's answer to a purchase: a receipt "product|payload|guid|signature", which the
	/// game server checks before it gives the cash. No receipt (nothing paid) sends nothing.
	/// </summary>
	public void PurchaseCallback(string receipt)
	{
		if( string.IsNullOrEmpty(receipt) )
			return;
		string[] parts = receipt.Split('|');
		if( parts.Length != 4 )
			return;
		GameClient().SendC_GS_SHOP_CASH(int.Parse(parts[0]), parts[2], 0, receipt, string.Empty, parts[0], string.Empty, parts[1], string.Empty, string.Empty, string.Empty);
	}
}

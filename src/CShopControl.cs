using System.Collections.Generic;

/// <summary>
/// The shop's prices (Data/ShopPrice): cash, gold and life products and the two packages.
/// </summary>
public class CShopControl : CControl
{
	Dictionary<string, List<stShopPrice>> m_dicShopPrice = new Dictionary<string, List<stShopPrice>>();

	// The number of players in the ranking.
	public int m_nTotalRanker;

	public override void Init()
	{
		m_dicShopPrice.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/ShopPrice") )
		{
			stShopPrice price = new stShopPrice();
			price.index = Int(row, "index");
			price.price_res = row["price_res"];
			int.TryParse(price.price_res, out price.price_gem);   // a gold or life row's price in Odin
			price.itemquan = Int(row, "itemquan");
			price.name = row["name"];
			if( m_dicShopPrice.ContainsKey(row["kind"]) == false )
				m_dicShopPrice.Add(row["kind"], new List<stShopPrice>());
			m_dicShopPrice[row["kind"]].Add(price);
		}
	}

	// The products of a kind (cash, gold, life, package), in the table's order.
	public List<stShopPrice> GetShopList(string strKind)
	{
		List<stShopPrice> list;
		return m_dicShopPrice.TryGetValue(strKind, out list) ? list : new List<stShopPrice>();
	}

	stShopPrice Find(string strKind, int nIndex)
	{
		return GetShopList(strKind).Find(price => price.index == nIndex);
	}

	public stShopPrice GetShopCash(int nIndex) { return Find("cash", nIndex); }
	public stShopPrice GetShopGold(int nIndex) { return Find("gold", nIndex); }
	public stShopPrice GetShopLife(int nIndex) { return Find("life", nIndex); }

	// The rookie and the monthly package.
	public stShopPrice RookiePackage { get { return Find("package", (int)GameServer.CGamePacket.E_PAID_PACKAGE_TYPE.ROOKIE); } }
	public stShopPrice MonthlyPackage { get { return Find("package", (int)GameServer.CGamePacket.E_PAID_PACKAGE_TYPE.MONTHLY); } }

	public void SetRanker(int nTotalRanker)
	{
		m_nTotalRanker = nTotalRanker;
	}
}

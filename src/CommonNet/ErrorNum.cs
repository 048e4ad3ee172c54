namespace CommonNet
{
	// Result codes the servers put in a packet's sError.
	public enum ErrorNum : short
	{
		NONE = 0,
		FAIL_NETWORK,
		FAIL_NOT_LOGIN,
		FAIL_UNKNOWN_PACKET,
		FAIL_DB_CONNECTION_GAME,
		FAIL_SHOP_CASH_TIMEOUT,
		FAIL_SHOP_CASH_RECEIPT,
		FAIL_NOT_ENOUGH_CASH,
		FAIL_NOT_FOUND,
	}
}

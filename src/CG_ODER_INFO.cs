/// <summary>
/// A paid order as the server confirms it: the order id, the amount charged as text and as a
/// number, the currency (moneyTypeStr value), the game money bought and the order's source.
/// </summary>
public struct CG_ODER_INFO
{
	public string orderid;

	public string chargeMoney;

	public double dchargeMoney;

	public byte moneytype;

	public double gameMoney;

	public string strsource;
}

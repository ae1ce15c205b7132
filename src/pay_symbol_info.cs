/// <summary>
/// One row of paysymbolinfo.dat: the currency symbol shown for a money type.
/// </summary>
public struct pay_symbol_info
{
	public ushort MoneyType;

	public string MoneySymbol;
}

/// <summary>
/// One row of exchangeformula.dat: an exchange formula (text) and how often a day it can be used.
/// </summary>
public struct ExchangeformulaInfo
{
	public uint formula_id;

	public string fomula_content;

	public uint daily_exchange_times;
}

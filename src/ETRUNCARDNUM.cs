/// <summary>
/// Number of the card being turned in a match (PVPManager.CheckCurNum). The code only declares the
/// field; no value is named.
/// </summary>
public enum ETRUNCARDNUM
{
}

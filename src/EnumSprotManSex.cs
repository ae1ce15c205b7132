/// <summary>
/// Sex of a player (Global.cs). The code only declares the field; no value is named.
/// </summary>
public enum EnumSprotManSex
{
}

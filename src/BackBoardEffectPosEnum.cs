/// <summary>
/// Which backboard the dunk effect plays at.
/// </summary>
public enum BackBoardEffectPosEnum
{
	PlayInLeftPoint = 0,
	PlayInRightPoint = 1
}

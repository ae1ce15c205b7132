/// <summary>
/// Holds one step of play: start and end X and Y bytes, position, status, action, target and
/// result, hit rate, added score, morale and skill data. releaseSkillList is null in a default
/// value.
/// </summary>
public struct LegData
{
	public byte bBeginX;

	public byte bBeginY;

	public byte bEndX;

	public byte bEndY;

	public byte bpostion;

	public byte status;

	public byte action;

	public byte actiontarget;

	public byte curstatus;

	public byte actionResult;

	public byte baseHitRate;

	public ushort addedScore;

	public byte curMorale;

	public byte releaseSkillFlag;

	public byte releaseSkillNum;

	public System.Collections.Generic.List<releaseSkillInfo> releaseSkillList;
}

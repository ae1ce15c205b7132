/// <summary>
/// 战斗回包的公共部分：章节ID、关卡ID和战斗类型（CG_WAR_P 的回复，见 CheckPointUI.OnReceiveFightBufferFinished
/// 和 PVPManager.GetFightMessage）。
/// </summary>
public struct Fight
{
    public uint chapterid;      //章节ID
    public uint checkpointid;   //关卡ID
    public WARTYPE wartype;     //战斗类型
}

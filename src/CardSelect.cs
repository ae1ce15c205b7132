/// <summary>
/// 比赛后翻牌抽卡的信息：关卡ID和抽到的球员ID。两个都为0时没有抽卡（ExtractCardManager.CreatCardIdList）。
/// </summary>
public struct CardSelect
{
    /// <summary>
    /// Because this is a struct, its default value already has both IDs at zero.
    /// </summary>
    public int iGame_Id;        //关卡ID
    public int iPlayer_Id;      //抽到的球员ID
}

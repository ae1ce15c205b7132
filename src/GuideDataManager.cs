using System;
using System.Collections.Generic;

/// <summary>
/// 新手指引数据: where the guide stands. ServerBigId is the big guide id the server keeps
/// (1 for a new account, 0 when every guide is done; RoleManager takes it from the team info);
/// ClientBigId/ClientSmallId is the step the guide window (GuideController) shows.
/// A new guide starts in state Next with small id 0, so its first step is step 1.
/// </summary>
public class GuideDataManager
{
    private static GuideDataManager _instance = null;

    public int ServerBigId = 1;             // 服务器记录的指引ID
    public int ClientBigId = 0;             // 客户端当前指引ID
    public int ClientSmallId = 0;           // 客户端当前步骤
    public bool IsGuideProcessing = false;  // 是否正在指引
    public EGuideStatus GuideStatus = EGuideStatus.Next;    // 指引状态
    public EClickState ClickState = EClickState.Reset;      // 指引按钮点击状态
    public Newbee_Guide_Info CurGuideInfo;  // 当前步骤
    public int CreateSelectRolePos = 1;     // 创建角色时选中的位置

    private int totalGuideNum = -1;

    public static GuideDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideDataManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        _instance = null;
    }

    /// <summary>指引总数(指引表中最大的指引ID)</summary>
    public int TotalGuideNum
    {
        get
        {
            if (totalGuideNum < 0)
            {
                int max = 0;
                List<Newbee_Guide_Info> list = StandardDataScript.GetInstance().GetAllGuideInfoList();
                for (int i = 0; i < list.Count; i++)
                {
                    if ((int)list[i].guide_id > max)
                    {
                        max = (int)list[i].guide_id;
                    }
                }
                totalGuideNum = max;
            }
            return totalGuideNum;
        }
    }

    /// <summary>指引中的按钮被点击: the guide goes on to its next step</summary>
    public void ClickTriggerNextGuide()
    {
        if (IsGuideProcessing)
        {
            ClickState = EClickState.HasClick;
        }
    }

    /// <summary>
    /// 保存指引进度 CG_NEW_STEP_P (903), 4 bytes: int32 bigGuideId (the guide reached;
    /// TotalGuideNum when the guide is skipped or done). No reply is read.
    /// </summary>
    public void SendSaveCurBigGuideStepPack(int bigGuideId)
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_NEW_STEP_P, BitConverter.GetBytes(bigGuideId));
    }
}

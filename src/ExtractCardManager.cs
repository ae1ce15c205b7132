/*
 * Holds the state of one card draw in a single shared instance: the caller's CardSelect, the UI
 * mode flag, the continue and quit callbacks, and the list of player ids that the draw screen
 * deals out. ExtractCardUI.Show fills these fields and calls CreatCardIdList, and the screen then
 * takes the ids out of the list one by one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtractCardManager
{
    public CardSelect CardSelectInfo;
    #region 抽墙时需要存储的信息
    public int extractCardUIFlag = 1;   //1：打牌后的抽卡 2：每日免费抽卡

    public delegate void ContinueCallBack();
    public ContinueCallBack ContinueDelgate;

    public delegate void QuitCallBack();
    public QuitCallBack quitDelgate;

    public bool isDrawCardNotFinish = false;
    public List<uint> cardPlayerIdList = new List<uint>();
    public string oddsPlayerName = string.Empty;

    #endregion
    #region 抽卡的单例

    /// <summary>
    /// Created lazily by GetInstance; DisposeInstance only drops the reference, so the next
    /// GetInstance starts with default fields.
    /// </summary>
    private static ExtractCardManager _instance = null;

    #endregion

    #region 获取该抽卡单例
    public static ExtractCardManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ExtractCardManager();
        }
        return _instance;
    }
    #endregion

    #region 卸载该类
    public static void DisposeInstance()
    {
        _instance = null;
    }
    #endregion

    public void CreatCardIdList()
    {
        int cardNum = 5;
        cardPlayerIdList.Clear();
        if (CardSelectInfo.iGame_Id == 0 || CardSelectInfo.iPlayer_Id == 0)
        {
            return;
        }
        // The first entry is the player id from CardSelectInfo; ExtractCardUI later shows index 0
        // on the clicked card.
        cardPlayerIdList.Add((uint)CardSelectInfo.iPlayer_Id);
        cardNum--;

        Local_ChapterSmallDescription infoFitst = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId((short)CardSelectInfo.iGame_Id);
        PlayerInfoBase playerInfoFitst = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(infoFitst.player_id_orange);
        oddsPlayerName = PublicFunction.GetInstance().GetColorNameByQuality(playerInfoFitst.player_name, playerInfoFitst.quality);
        if ((long)infoFitst.player_id_orange != CardSelectInfo.iPlayer_Id)
        {
            // Random.Range with ints excludes the upper bound, so val runs from 1 to 999; an
            // odds_show of 100 adds the orange player for 99 of those values.
            int val = UnityEngine.Random.Range(1, 1000);

            if (val < infoFitst.odds_show)
            {
                cardPlayerIdList.Add(infoFitst.player_id_orange);
                cardNum--;
            }
        }
        List<PlayerInfoBase> listInfo = StandardDataScript.GetInstance().GetPlayerQualityList(3);
        for (int i = 0; i < cardNum; i++)
        {
            int val = Random.Range(0, listInfo.Count);
            cardPlayerIdList.Add((uint)listInfo[val].player_id);
        }
    }
}

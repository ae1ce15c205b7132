/*
 * On click, a board cell forwards its ID to the BingoUI held in sendObj. It does so only when
 * light mode is on and the cell is still unlit.
 */
using UnityEngine;

/// <summary>
/// Bingo 棋盘上的一个格子（0..24）。在点亮模式下点击未点亮的格子，检查次数和钻石后向服务器请求点亮。
/// </summary>
public class BingoItem : MonoBehaviour
{
    private uint bingoID;
    private Transform sendObj;

    public void setBingoID(uint id)
    {
        bingoID = id;
    }

    public void setSendObj(Transform obj)
    {
        sendObj = obj;
    }

    void OnClick()
    {
        if (sendObj == null)
            return;
        BingoUI bingoUI = sendObj.GetComponent<BingoUI>();
        if (bingoUI == null || bingoUI.Duang == false)
            return;
        //已经点亮的格子不能再点
        if (RoleManager.getInstance().getBingoActiveById((int)bingoID + 1, false))
            return;
        // A true result from either CheckTime or CheckControl stops the click before any sound or
        // request.
        if (bingoUI.CheckTime(1))
            return;
        if (bingoUI.CheckControl(1))
            return;
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);
        bingoUI.SendClickLight(bingoID.ToString());
    }
}

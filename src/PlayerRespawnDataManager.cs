/*
 * Keeps respawn state shared by the choose page and the respawn flow in a lazily created
 * singleton, and builds and reads the relive network messages. Creating the instance registers
 * __RequestRespawnPlayerByIdList as NetWorkManager's OnPlayerRelive handler, so replies are
 * handled once GetInstance has run. RequestRespawnPlayerByIdList sends the chosen ids. The reply
 * handler fills respawnReturnGoodsList and resets the returned players in RoleManager, then sets
 * bGetRespawnMsgReturn for code that polls it. GetPlayerRespawnCandidateList filters RoleManager's
 * roles and orders them with ToSort, which reads the lastSelectPlayerId written by the choose
 * page.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Player respawn data manager.
/// </summary>
public class PlayerRespawnDataManager {
    private static PlayerRespawnDataManager _instance;

    /// <summary>
    /// Set to true after every parsed reply, whether it succeeded or failed. Nothing in this class
    /// sets it back to false.
    /// </summary>
    public bool bGetRespawnMsgReturn;
    /// <summary>
    /// Zero means success. Any other value leaves respawnReturnGoodsList holding whatever the
    /// previous successful reply stored.
    /// </summary>
    public uint respawnMsgErrorId;
    public List<PromptGoodsInfoStruct> respawnReturnGoodsList;

    /// <summary>
    /// 0 means no player is selected.
    /// </summary>
    public ulong lastSelectPlayerId = 0;

    public PlayerRespawnDataManager() {
        // Plain assignment replaces any earlier OnPlayerRelive handler. After DisposeInstance, the
        // next GetInstance binds the handler to the new instance.
        NetWorkManager.GetInstance().OnPlayerRelive = __RequestRespawnPlayerByIdList;
    }

    public static PlayerRespawnDataManager GetInstance() {
        if (_instance == null) {
            _instance = new PlayerRespawnDataManager();
        }
        return _instance;
    }

    public static void DisposeInstance() {
        // Only the static reference is dropped. The old instance stays bound to OnPlayerRelive
        // until GetInstance creates a new one.
        _instance = null;
    }

    public void RequestRespawnPlayerByIdList(List<ulong> idList) {
        int idNum = idList.Count;
        int index = 0;
        // The layout is a 2-byte count followed by 8 bytes per id, in BitConverter's machine byte
        // order. For example, 3 ids give 2 + 3*8 = 26 bytes. The ushort cast keeps only the low 16
        // bits of the count.
        byte[] buffer = new byte[2 + idNum * 8];

        {
            System.BitConverter.GetBytes((ushort)idNum).CopyTo(buffer, index);
            index += 2;
            for (int i = 0; i < idNum; i++) {
                System.BitConverter.GetBytes(idList[i]).CopyTo(buffer, index);
                index += 8;
            }
        }

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_RELIVE_PLAYER_P, buffer);
    }

    /// <summary>
    /// The reply starts with a 4-byte error id. On success it continues with three 4-byte amounts,
    /// then a 2-byte item count and one 4-byte id plus 4-byte amount per item, then a 2-byte player
    /// count and one 8-byte id per player. For example, 1 item and 2 players give 4+12+2+8+2+16 =
    /// 44 bytes.
    /// </summary>
    public void __RequestRespawnPlayerByIdList(byte[] buffer) {
        int index = 0;
        this.respawnMsgErrorId = System.BitConverter.ToUInt32(buffer, index);
        index += 4;
        if (this.respawnMsgErrorId == 0) {
            // Each successful reply gets a new list holding at least these three fixed entries,
            // even when their amounts are zero.
            this.respawnReturnGoodsList = new List<PromptGoodsInfoStruct>();
            {
                uint goodsNum = System.BitConverter.ToUInt32(buffer, index);
                index += 4;
                PromptGoodsInfoStruct respawnGold = new PromptGoodsInfoStruct();
                respawnGold.goods_id = 40001;
                respawnGold.goods_num = (int)goodsNum;
                respawnGold.goods_type = (int)TRANSACTION_OBJECT_TYPE.TO_GOLD;
                this.respawnReturnGoodsList.Add(respawnGold);
            }
            {
                uint goodsNum = System.BitConverter.ToUInt32(buffer, index);
                index += 4;
                PromptGoodsInfoStruct respawnMoney = new PromptGoodsInfoStruct();
                respawnMoney.goods_id = 10002;
                respawnMoney.goods_num = (int)goodsNum;
                respawnMoney.goods_type = (int)TRANSACTION_OBJECT_TYPE.TO_MONEY;
                this.respawnReturnGoodsList.Add(respawnMoney);
            }
            {
                uint goodsNum = System.BitConverter.ToUInt32(buffer, index);
                index += 4;
                PromptGoodsInfoStruct respawenExp = new PromptGoodsInfoStruct();
                respawenExp.goods_id = 10001;
                respawenExp.goods_num = (int)goodsNum;
                respawenExp.goods_type = (int)TRANSACTION_OBJECT_TYPE.TO_PERSON_EXP;
                this.respawnReturnGoodsList.Add(respawenExp);
            }
            {
                ushort itemNum = System.BitConverter.ToUInt16(buffer, index);
                index += 2;
                if (itemNum > 0) {
                    for (ushort i = 0; i < itemNum; i++) {
                        uint goodsInfoId = System.BitConverter.ToUInt32(buffer, index);
                        index += 4;
                        uint goodsInfoNumber = System.BitConverter.ToUInt32(buffer, index);
                        index += 4;
                        PromptGoodsInfoStruct respawnItem = new PromptGoodsInfoStruct();
                        respawnItem.goods_id = goodsInfoId;
                        respawnItem.goods_num = (int)goodsInfoNumber;
                        respawnItem.goods_type = (int)TRANSACTION_OBJECT_TYPE.TO_ITEM;
                        this.respawnReturnGoodsList.Add(respawnItem);
                    }
                }
            }
            {
                ushort playerNum = System.BitConverter.ToUInt16(buffer, index);
                index += 2;
                if (playerNum > 0) {
                    for (ushort i = 0; i < playerNum; i++) {
                        ulong playerId = System.BitConverter.ToUInt64(buffer, index);
                        index += 8;
                        // Each returned player is reset to level 1 with no stars and written back.
                        // This takes it out of the candidate filter below, which needs level above
                        // 1 or at least one star.
                        TeamPlayerInfo tempPlayer = RoleManager.getInstance().GetTeamPlayerByID(playerId);
                        tempPlayer.player.PlayerLv = 1;
                        tempPlayer.player.PlayerStar = 0;
                        RoleManager.getInstance().UpdateTeamPlayer(tempPlayer);
                    }
                }
            }
        }
        this.bGetRespawnMsgReturn = true;
    }

    public List<PlayerInfo> GetPlayerRespawnCandidateList() {
        List<PlayerInfo> playerList = new List<PlayerInfo>();
        for (int i = 0, len = RoleManager.getInstance().m_AllRole.Count; i < len; i++) {
            TeamPlayerInfo tempPlayer = RoleManager.getInstance().m_AllRole[i];
            // A candidate must be outside the team, not a substitute, not locked, show some
            // progress and have a base quality of at least green. For example, a level 1 player
            // with 0 stars is left out.
            if (!tempPlayer.bInTeam && !tempPlayer.bSubstitutePlayer && !tempPlayer.bLock) {
                if (tempPlayer.player.PlayerLv > 1 || tempPlayer.player.PlayerStar > 0) {
                    PlayerInfoBase playerBaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(tempPlayer.player.PlayerModelID);
                    if (playerBaseInfo.quality >= (ushort)Games.GlobeDefine.GlobeVar.PLAYER_QUALITY.PQ_GREEN) {
                        playerList.Add(tempPlayer.player);
                    }
                }
            }
        }
        // ToSort reorders this list in place and returns the same instance.
        playerList = this.ToSort(playerList);
        return playerList;
    }

    public List<PlayerInfo> ToSort(List<PlayerInfo> playerList) {
        //此处用冒泡排序法
        for (int i = 1; i < playerList.Count; i++) {
            for (int j = 0; j < playerList.Count - i; j++) {
                PlayerInfoBase player1BaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerList[j].PlayerModelID);
                PlayerInfoBase player2BaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerList[j + 1].PlayerModelID);
                // A pair whose left entry is the selected player is never swapped, so that player
                // is not carried to the right. It can still move left past a lower-ranked
                // neighbour.
                if (this.lastSelectPlayerId != playerList[j].PlayerID) {
                    if (player1BaseInfo.quality < player2BaseInfo.quality) {
                        this.moveListSort(j, ref playerList);
                    } else if (player1BaseInfo.quality == player2BaseInfo.quality) {
                        if (playerList[j].PlayerLv < playerList[j + 1].PlayerLv) {
                            this.moveListSort(j, ref playerList);
                        } else if (playerList[j].PlayerLv == playerList[j + 1].PlayerLv) {
                            if (playerList[j].PlayerStar < playerList[j + 1].PlayerStar) {
                                this.moveListSort(j, ref playerList);
                            } else if (playerList[j].PlayerStar == playerList[j + 1].PlayerStar) {
                                if (playerList[j].PlayerID < playerList[j + 1].PlayerID) {
                                    this.moveListSort(j, ref playerList);
                                }
                            }
                        }
                    }
                }
            }
        }
        return playerList;
    }

    /// <summary>
    /// The caller's loop bound keeps index + 1 inside the list.
    /// </summary>
    private void moveListSort(int index, ref List<PlayerInfo> playerList) {
        PlayerInfo tempPlayer = playerList[index];
        playerList[index] = playerList[index + 1];
        playerList[index + 1] = tempPlayer;
    }
}

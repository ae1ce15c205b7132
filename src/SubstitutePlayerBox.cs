/*
 * Fills one substitute slot from a position, an unlock flag and a player id. A locked slot shows
 * its unlock requirement, and an unlocked empty slot shows the add icon. An occupied slot shows
 * the player's head image, quality background and colour-coded name.
 */
using UnityEngine;
using ProtoBuf;

[XLua.LuaCallCSharp]
public class SubstitutePlayerBox : UIRootControl 
{
    public int posIndex;    //替补框对应的位置
    public bool bUnlock;    //是否已经解锁
    public ulong playerId = 0;
    // Use this for initialization
	void Awake () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    /// <summary>
    /// playerId is written only in the unlocked branches, so a locked slot keeps any id it held
    /// before.
    /// </summary>
    public void SetPlayerBoxInfo(short _posIndex, bool _bUnlock, ulong _playerId)
    {
        posIndex = _posIndex;
        bUnlock = _bUnlock;
        if (bUnlock)
        {//解锁后的状态
            transform.FindChild("GO_Lock").gameObject.SetActive(false);
            if (_playerId != 0)
            {//有替补球员
                playerId = _playerId;
                transform.FindChild("Sp_IconAdd").gameObject.SetActive(false);
                UISprite Sp_PlayerHeadItem = transform.FindChild("Sp_PlayerImgFrame").GetComponent<UISprite>();
                Sp_PlayerHeadItem.gameObject.SetActive(true);

                AssetsManager.GetInstance().SetUIAtlas(Sp_PlayerHeadItem, "NAtlas", "pro_Win24", false);
                Sp_PlayerHeadItem.width = 95;
                Sp_PlayerHeadItem.height = 95;

                // Data is resolved in a chain: the team entry by id, then base info by model id.
                // The head image loads in a coroutine started here, so it can appear after this
                // call returns.
                TeamPlayerInfo thisPlayerTeamInfo = RoleManager.getInstance().GetTeamPlayerByID(playerId);
                PlayerInfoBase playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(thisPlayerTeamInfo.player.PlayerModelID);
                resource_image_info playerBaseImageInfo = StandardDataScript.GetInstance().GetResourceImagePathByImageID(playerInfoBase.head_img_id);

                UISprite Sp_PlayerHeadIcon = transform.FindChild("Sp_PlayerImgFrame/Sp_PlayerImg").GetComponent<UISprite>();
                StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(playerInfoBase.head_img_id, Sp_PlayerHeadIcon, string.Empty, false));

                PublicFunction.SetHeadIconBg(transform.FindChild("Sp_PlayerImgFrame/Sp_PlayerQualityBg"), (EPLAYERQUALITY)playerInfoBase.quality);

                // Quality is one-based here: quality 1 reads colour entry 0.
                transform.FindChild("Sp_PlayerImgFrame/GO_PlayerLvInfo/Label_PlayerName").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[playerInfoBase.quality - 1] + playerInfoBase.player_name + "[-]";
            }
            else
            {//无替补球员
                playerId = _playerId;
                transform.FindChild("Sp_PlayerImgFrame").gameObject.SetActive(false);
                transform.FindChild("Sp_IconAdd").gameObject.SetActive(true);
            }
        }
        else
        {//未解锁的状态
            transform.FindChild("GO_Lock").gameObject.SetActive(true);
            // posIndex is one-based too: slot 1 reads the first entry of the unlock limit list,
            // which is formatted into tip 2018.
            transform.FindChild("GO_Lock/Label_LvLimit").GetComponent<UILabel>().text = string.Format(UnityHelp.GetTipsStringById(2018), StandardDataScript.GetInstance().unlockSubstituteLimitLIst[posIndex - 1]);
        }
    }
}

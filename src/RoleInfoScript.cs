/*
 * Card for the player at team position Pos. When the card is enabled and prevUI is SYSTEM_OPEN, it
 * looks up that player and fills the card through DataManager. CreateEffects adds a tinted
 * fire-frame effect once, for players of quality 4 or higher.
 */
using System;
using UnityEngine;

public class RoleInfoScript : MonoBehaviour
{
	public int Pos = 1;

	private DataManager _dataMan;
	public PlayerInfo playerInfo;

    public BackToPage prevUI;

	private ParticleSystem kuang;

    private bool isAlreadyCreatedEffects = false;

    void Awake()
    {
        _dataMan = GameObject.Find("_SceneManager").GetComponent<DataManager>();
    }

	void OnEnable()
	{
		if(prevUI == BackToPage.SYSTEM_OPEN){
			RoleManager _g = RoleManager.getInstance();
			// CreateEffects reads playerInfo, so it needs this lookup or an outside assignment to
			// have run first.
			playerInfo = _g.GetPlayerInfoByPos((Int16)Pos);

            _dataMan.SetCardInfoByPlayerId(transform, playerInfo.PlayerID);
        }
	}

    /// <summary>
    /// 添加边框特效
    /// </summary>
    public void CreateEffects()
    {
        if(!isAlreadyCreatedEffects)
        {
            // Set before the quality check, so a player below quality 4 is also never checked
            // again.
            isAlreadyCreatedEffects = true;

            PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerInfo.PlayerModelID);

            CallbackModifyEffParam FireFrameFun = new CallbackModifyEffParam(insNode => {
                kuang = insNode.FindChild("kuang").GetComponent<ParticleSystem>();
                // The color index is quality minus one: quality 4 uses entry 3. With seven
                // entries, qualities 1 to 7 are in range.
                kuang.startColor = effectFrameColors[baseInfo.quality - 1];
            });

            if(baseInfo.quality >= 4)
                _dataMan.PlayEffect(transform, "FX_TeamList_CardFireFrame", Vector3.zero, Vector3.one * 1.724f, 0,
							-1,false,"CardFireFrame_" + Pos, false, FireFrameFun, null, -1 );
        }

    }

    Color[] effectFrameColors = { 
									new Color(141/255f, 141/255f, 141/255f, 66/255f),
									new Color(70/255f, 150/255f, 0/255f, 120/255f),
									new Color(3/255f, 0/255f, 249/255f, 120/255f),
									new Color(113/255f, 0/255f, 147/255f, 120/255f),
									new Color(193/255f, 98/255f, 35/255f, 160/255f),
									new Color(255/255f, 0/255f, 0/255f, 143/255f),
									new Color(209/255f, 98/255f, 35/255f, 120/255f),
								};

    public delegate void CallbackModifyEffParam(Transform effTrans);
}

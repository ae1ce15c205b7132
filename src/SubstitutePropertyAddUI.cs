/*
 * Shows a popup with the bench player count, the total property bonus the bench gives, and a list
 * of the bench players. Show plays a scale-in animation, and its completion callback registers the
 * page, runs InitUI and darkens the mask. InitUI fills the labels from RoleManager and starts a
 * coroutine that loads the list item bundle if needed, fills the CommonList and starts it with
 * SetItem and OnClickItem. Tapping a row opens the player detail window with a callback, and Hide
 * or a tap on the mask or close button scales the popup out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Games.GlobeDefine;

public class SubstitutePropertyAddUI :UIRootControl
{
    //gameobject
    private DataManager commonDataManager;
    
    //球员列表
    private CommonList commonList;
    //select当前球员列表条目
    private CommonListItemUI selectedListItem;

	/// <summary>
	/// Signature of the callback passed to OpenFunctionUI with the detail window, called with that
	/// window's transform.
	/// </summary>
	private delegate void CallbackShowUI(Transform obj);

	void InitUI()
	{
		this.commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		//信息模块
		this.transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2346);
		this.transform.FindChild("Sp_MyInfo/Label_CurPlayerNum").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2347) + "[-]";
		this.transform.FindChild("Sp_MyInfo/Value_CurPlayerNum").GetComponent<UILabel>().text = UnityHelp.COLORString_Green + RoleManager.getInstance().GetSubstitutePlayerList().Count.ToString() + "[-]";
		this.transform.FindChild("Sp_MyInfo/Label_TotalPropAdd").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2348) + "[-]";	
		// The factor is shown as a percentage, so a factor of 0.15 displays as 15%.
		this.transform.FindChild("Sp_MyInfo/Value_TotalPropAdd").GetComponent<UILabel>().text = UnityHelp.COLORString_Green + RoleManager.getInstance().SubstitutePlayersPropAddFactor * 100.0f + "%" + "[-]";

		this.commonList = this.transform.FindChild("Sp_SubstitutePlayerList/Scroll View").GetComponent<CommonList>();

        this.StartCoroutine(this.ShowCurSubstitutePlayerInfoList());		
	}

    public  void Show(object param = null)
    {
        
        EventDelegate.Callback del = () =>
        {
            // Registering the page and building the UI both wait for the scale-in animation to
            // finish, so nothing is filled in before the popup is fully open.
            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerSubstitutePropAddUI);
			InitUI();
			transform.Find("BG/Mask").GetComponent<UISprite>().alpha = 0.95f;
        };
        UnityHelp.PlayWindowScaleInAniamtion(this.gameObject, del, null, UnityHelp.GetFitScreenScale());
    }

    public void Hide()
    {
        // Only unregisters the page and plays the scale-out animation; unlike
        // SubstitutePlayerChangeListUI, it does not destroy the object here.
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PlayerSubstitutePropAddUI);

        UnityHelp.PlayWindowScaleOutAnimation(this.gameObject);
    }
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            case "Mask":
			case "Btn_Close":
                this.Hide();
                break;
            default:
                break;

        }
    }
   
    IEnumerator ShowCurSubstitutePlayerInfoList()
    {
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
		}
		 
		List<TeamPlayerInfo> CurRoleInfoArray = RoleManager.getInstance().GetSubstitutePlayerList();

		if (CurRoleInfoArray.Count > 0)
		{
			foreach (TeamPlayerInfo temp in CurRoleInfoArray)
			{
				//球员为空则
				if (temp.player.PlayerID <= 0)
				{
					Debug.LogError("球员列表存在ID为0的球员数据，已经忽略！");
					continue;
				}
				PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(temp.player.PlayerModelID);
				bool isTraining =  PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(temp.player.PlayerID);
				if (baseInfo.player_id < 0)
				{
					Debug.LogError("球员基础数据表中没有这个球员，已经忽略！");
					continue;
				}		
				

				this.commonList.AddData(temp);
			}
			// When there are bench players but none passed the checks, an error note is shown in
			// this window instead of an empty list.
			if (true == commonList.isEmpty())
			{
				UnityHelp.ShowNoteUIByErrorID(this, (short)10018, null,transform,4);
			}
		}

		

		if (false == commonList.isEmpty())
		{
			// Creates the child named "Item" from the prefab only if it is missing, then starts
			// the list with its current offset.
			if(commonList.transform.FindChild("Item") == null)
			{
				GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
				if (listItemPre == null)
				{
					UnityEngine.Debug.Log("CommonListItemUI 加载失败");
				}
				Transform listItem = Instantiate(listItemPre.transform) as Transform;
				listItem.name = "Item";
				listItem.parent = commonList.transform;
				listItem.localPosition = new Vector3(0, 0, 0);
				listItem.localScale = Vector3.one;
			}
			commonList.Init(this.SetItem, this.OnClickItem, commonList.GetOffset());
		 }

		yield return null;
    }

    /// <summary>
    /// Rows here have no action button. Each row is moved to x = -50 while its y and z are kept.
    /// </summary>
    void SetItem(Transform item, object data)
    {
        TeamPlayerInfo playerinfo = (TeamPlayerInfo)data;
		PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerinfo.player.PlayerModelID);
		//添加item相关组件
		CommonListItemUI.Custom_Pattern customPattern = new CommonListItemUI.Custom_Pattern();
		customPattern.button_type =  CommonListItemUI.eBUTTON_TYPE.eBTN_NONE;
		customPattern.list_type = CommonListItemUI.eLIST_TYPE.eLIST_PLAYER;
		item.GetComponent<CommonListItemUI>().ShowSubstitutePlayerPropAdd(playerinfo.player.PlayerID, customPattern, commonList);
		item.localPosition = new Vector3(-50, item.localPosition.y, item.localPosition.z);
	}

	void OnClickItem(Transform item, object data, string btnName)
	{
		// The tapped row is stored first, so the detail request below reads its playerID from
		// selectedListItem.
		this.selectedListItem = item.GetComponent<CommonListItemUI>();
		switch (btnName)
		{
			case "Normal_Btn":                    
				break;					
			case "Icon":
			case "Self_Btn":
			// "Icon" and "Self_Btn" both open the detail window, and mshow is called with its
			// transform to switch it into the bench player view; "Normal_Btn" does nothing.
			CallbackShowUI mshow = CallbackShowSubstitutePlayerDetailUI;
			commonDataManager.OpenFunctionUI("PlayerDetailInfoUI", RoleManager.getInstance().GetPlayerRealDataByID(selectedListItem.playerID), mshow);
			break;
		}
		
	}

	void CallbackShowSubstitutePlayerDetailUI(Transform trans)
	{
		trans.GetComponent<PlayerDetailInfoUI>().CallbackShowSubstitutePlayerDetailUI();
	}
}

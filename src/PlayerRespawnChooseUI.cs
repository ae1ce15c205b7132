/*
 * Lets the user pick one player from a list of respawn candidates and hands that choice back to
 * the parent respawn panel. Show records the incoming player id as the current selection and
 * registers the page as shown. It then clears the list and starts a coroutine that loads the list
 * item asset if needed, after which SetData fills the list. CommonList calls SetItem to draw each
 * row and OnClickItem for button presses. Choosing a row writes its id to the shared
 * PlayerRespawnDataManager singleton, and Hide passes that id to PlayerRespawnUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerRespawnChooseUI : UIRootControl {
    DataManager commonDataManager;
    CommonList commonList;
    PlayerRespawnDataManager playerRespawnDataManager;

    public void Show(object param = null) {
        playerRespawnDataManager = PlayerRespawnDataManager.GetInstance();

        //显示界面
        this.playerRespawnDataManager.lastSelectPlayerId = param != null ? (ulong)param : 0;
        this.gameObject.SetActive(true);
        // Hide removes this same entry, so each Show should be matched by a Hide.
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerRespawnChooseUI);
        MainWindowManager.GetInstance().noMainBtnPage = false;

        //设置界面数据
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        commonList = this.transform.FindChild("Windows_Bg/ScrollView").GetComponent<CommonList>();
        // Clearing before the asynchronous load keeps rows from an earlier Show out of the new
        // list.
        commonList.Clear();
        //加载列表项资源
        StartCoroutine(this.LoadChooseItemRes());

        //界面锚点文字
        this.transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14099);
        this.transform.FindChild("Btn_Back/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1017);
    }

    public void Hide() {
        //隐藏界面
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PlayerRespawnChooseUI);
        MainWindowManager.GetInstance().noMainBtnPage = true;
        // The parent receives either the id passed to Show or the one chosen in
        // SelectPlayerToRespawn. This object's parent must carry a PlayerRespawnUI.
        this.transform.parent.GetComponent<PlayerRespawnUI>().ShowRespawnUI(this.playerRespawnDataManager.lastSelectPlayerId);
        this.gameObject.SetActive(false);
    }

    private IEnumerator LoadChooseItemRes() {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI")) {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d", false));
        }
        this.SetData();
    }

    //设置数据
    private void SetData() {
        List<PlayerInfo> playerRespawnCandidateList = this.playerRespawnDataManager.GetPlayerRespawnCandidateList();
        for (int i = 0; i < playerRespawnCandidateList.Count; i++) {
            if (playerRespawnCandidateList[i].PlayerID <= 0) {
                Debug.LogError("球员列表存在ID为0的球员数据，已经忽略！");
                continue;
            }
            commonList.AddData(playerRespawnCandidateList[i]);
        }
        if (playerRespawnCandidateList.Count > 0) {
            // The item is only added while the scroll view has no children, so reopening the page
            // reuses the one already there instead of stacking copies.
            if (commonList.transform.childCount == 0) {
                // 添加一个模板
                GameObject item = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
                if (item == null) {
                    Debug.Log("CommonListItemUI 加载失败");
                }
                Transform tempItemTrans = Object.Instantiate(item.transform) as Transform;
                tempItemTrans.name = "Item";
                tempItemTrans.parent = commonList.transform;
                tempItemTrans.localPosition = Vector3.zero;
                tempItemTrans.localScale = Vector3.one;
            }
            commonList.Init(SetItem, OnClickItem);
        }
    }

    //数据转化
    private void SetItem(Transform item, object data) {
        PlayerInfo playerData = (PlayerInfo)data;
        CommonListItemUI.Custom_Pattern btn_pattern;
        btn_pattern = new CommonListItemUI.Custom_Pattern();
        // The currently selected player gets an info text and no select button, so it cannot be
        // picked again. Every other row gets a select button.
        if (playerData.PlayerID == PlayerRespawnDataManager.GetInstance().lastSelectPlayerId) {
            btn_pattern.Info_Text = UnityHelp.GetTipsStringById(14014);
            btn_pattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NONE;
        } else {
            btn_pattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_SEL;
        }
        // The button types are combined as flags, so the selected row ends as eBTN_NONE |
        // eBTN_ICON and the others as eBTN_SEL | eBTN_ICON.
        btn_pattern.button_type |= CommonListItemUI.eBUTTON_TYPE.eBTN_ICON;

        item.GetComponent<CommonListItemUI>().ShowPlayer(playerData.PlayerID, btn_pattern, this.commonList);
        item.GetComponent<BoxCollider>().enabled = false;
    }

    //响应按钮
    private void OnClickItem(Transform item, object data, string btnName) {
        switch (btnName) {
            case "Icon":
                // The player is looked up again by the row's playerID rather than taken from the
                // data object passed in, so the detail page gets the current record.
                PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerRealDataByID(item.GetComponent<CommonListItemUI>().playerID);
                this.commonDataManager.OpenFunctionUI("PlayerDetailInfoUI", playerInfo);
                break;
            case "Self_Btn":
                this.SelectPlayerToRespawn(item.GetComponent<CommonListItemUI>().playerID);
                break;
        }
    }

    //选择一个球员进行复活
    private void SelectPlayerToRespawn(ulong playerId) {
        this.playerRespawnDataManager.lastSelectPlayerId = playerId;
        this.Hide();
    }

    private void Update() {
        // Clearing the flag first makes the refresh run once each time RoleManager sets it. Only
        // commonList.curItem is redrawn, with freshly fetched data; other rows keep their old
        // content.
        if (RoleManager.getInstance().bLockRefreshPlayerList) {
            RoleManager.getInstance().bLockRefreshPlayerList = false;
            PlayerInfo temp_playerInfo = (PlayerInfo)this.commonList.curData;
            temp_playerInfo = RoleManager.getInstance().GetPlayerRealDataByID(temp_playerInfo.PlayerID);
            this.commonList.curData = temp_playerInfo;
            SetItem(this.commonList.curItem, temp_playerInfo);
        }
    }
		
	public override void ButtonClick (string btnName)
	{
		// Going back returns the selection unchanged to the parent panel.
		if(btnName == "Btn_Back"){
			this.Hide();
		}
	}
}

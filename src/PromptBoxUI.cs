/*
 * Shows a modal prompt holding either a message or a grid of goods, with a close button and up to
 * three other buttons. The caller passes a UIRootControl and a msgTag, and each button click is
 * reported back through PromptBoxResponse with that tag, so one owner can tell several prompts
 * apart. ShowPromptBoxByErrorID takes its text and layout from tip data. ShowPromptBoxByGoods
 * loads the goods item asset in a coroutine, lays out the grid and then calls ShowPromptBoxByMsg
 * with empty text. After a click the box destroys itself only if bAutoDestroy is set, either
 * through SetAutoDestroy or by the close button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//通用提示框
public class PromptBoxUI : UIRootControl {
    //属性
    private UIRootControl _uiRootControl;
    /// <summary>
    /// This tag is sent back with every PromptBoxResponse so the owner knows which prompt answered.
    /// </summary>
    private short _msgTag;
    private short _errorID;
    private string _promptMsg;
    private PROMPTBOXTYPE _boxType;	
	//子物体
	private UILabel Lb_PromptBox_Text;
    private UILabel Lb_PromptBox_Determine;
    private UILabel Lb_PromptBox_Cancel;
	//弹出框按钮
	private GameObject _DetermineBtn;
	private GameObject _CloseButton;
	private GameObject _MiddleBtn;

    /// <summary>
    /// While false, Determine, Cancel and Middle clicks notify the owner but leave the box open.
    /// </summary>
    private bool bAutoDestroy;//是否自动销毁弹出框(默认false) 

    /// <summary>
    /// Awake only runs once the object is first active, so the setters below look the labels up
    /// again if they are called before that.
    /// </summary>
    private void Awake() {
        Lb_PromptBox_Text = this.gameObject.transform.FindChild("Panel/Sp_PromptBox_bg/Lb_PromptBox_Text").GetComponent<UILabel>();
        Lb_PromptBox_Determine = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Determine/Lb_PromptBox_Determine").GetComponent<UILabel>();
        Lb_PromptBox_Cancel = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Cancel/Lb_PromptBox_Cancel").GetComponent<UILabel>();
		
        _DetermineBtn = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Determine").gameObject;
		_CloseButton = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Close").gameObject;
		_MiddleBtn = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Middle").gameObject;
    }

    /// <summary>
    /// The flag stays set until the next click, when HidePromptBox clears it and destroys the box.
    /// </summary>
    public void SetAutoDestroy(bool isDestroy){
        bAutoDestroy = isDestroy;
    }

    public void SetButtonsTitle(string s_Determin, string s_Cancel) {
        if (this.Lb_PromptBox_Text == null || this.Lb_PromptBox_Cancel == null) {
            Lb_PromptBox_Determine = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Determine/Lb_PromptBox_Determine").GetComponent<UILabel>();
            Lb_PromptBox_Cancel = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Cancel/Lb_PromptBox_Cancel").GetComponent<UILabel>();
        }
        this.Lb_PromptBox_Determine.text = s_Determin;
        this.Lb_PromptBox_Cancel.text = s_Cancel;
    }

    public void SetButtonsTitle(string s_Determin) {
        if (this.Lb_PromptBox_Determine == null) {
            Lb_PromptBox_Determine = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Determine/Lb_PromptBox_Determine").GetComponent<UILabel>();
        }
        this.Lb_PromptBox_Determine.text = s_Determin;
    }
	
	/// <summary>
	/// The close button is not switched back on by the Show methods, so hiding it lasts for later
	/// prompts on the same instance.
	/// </summary>
	public void SetCloseButtonVisible(bool isVisible){
		if(_CloseButton == null){
			_CloseButton = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Close").gameObject;
		}
		_CloseButton.SetActive(isVisible);
	}

    //通过消息提示框
    public void ShowPromptBoxByMsg(UIRootControl uiRootControl, short msgTag, string promptMsg = "", PROMPTBOXTYPE BoxType = PROMPTBOXTYPE.ONLY_CLOSE) {
        this.gameObject.SetActive(true);
        _uiRootControl = uiRootControl;
        _msgTag = msgTag;
        _promptMsg = promptMsg;
        _boxType = BoxType;
        //设置文本
        Lb_PromptBox_Text.text = "[000000]" + _promptMsg + "[-]";
        //设置按钮
        GameObject anchorTarget = this.gameObject.transform.FindChild("Panel/PromptBoxBg/AnchorTarget").gameObject;
        Transform determineBtn = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Determine");
        Transform cancelBtn = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Cancel");
        Transform middleBtn = this.gameObject.transform.FindChild("Panel/Btn_PromptBox_Middle");
        // All three buttons are hidden first so each layout below starts empty. The close button
        // is left as it was.
        determineBtn.gameObject.SetActive(false);
        cancelBtn.gameObject.SetActive(false);
		middleBtn.gameObject.SetActive(false);
        // SetAnchor offsets are left, bottom, right, top relative to anchorTarget. The single
        // Determine button uses the same offsets as the middle button of the three-button layout.
        // Two-button layouts put Determine at positive x offsets and Cancel at negative ones.
        switch (this._boxType) {
            case PROMPTBOXTYPE.ONLY_CLOSE:
                break;
            case PROMPTBOXTYPE.ONLY_DETERMINE:
                determineBtn.gameObject.SetActive(true);
                determineBtn.GetComponent<UISprite>().SetAnchor(anchorTarget, -74, -51, 75, 33);
                break;
            case PROMPTBOXTYPE.DETERMINE_AND_CANCLE:
                determineBtn.gameObject.SetActive(true);
                cancelBtn.gameObject.SetActive(true);
                determineBtn.GetComponent<UISprite>().SetAnchor(anchorTarget, 99, -51, 247, 33);
                cancelBtn.GetComponent<UISprite>().SetAnchor(anchorTarget, -242, -51, -98, 33);
                break;
            case PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE:
				determineBtn.gameObject.SetActive(true);
                cancelBtn.gameObject.SetActive(true);
				middleBtn.gameObject.SetActive(true);
                // The middle button's label is set again on every show. Its child label has the
                // same name as the Determine button's label.
                middleBtn.FindChild("Lb_PromptBox_Determine").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11002);
                determineBtn.GetComponent<UISprite>().SetAnchor(anchorTarget, 99, -51, 247, 33);
                cancelBtn.GetComponent<UISprite>().SetAnchor(anchorTarget, -242, -51, -98, 33);
				middleBtn.GetComponent<UISprite>().SetAnchor(anchorTarget, -74, -51, 75, 33);
                break;
            case PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE:
                // This layout hides the close button, so the user has to answer with Determine or
                // Cancel.
                SetCloseButtonVisible(false);
                determineBtn.gameObject.SetActive(true);
                cancelBtn.gameObject.SetActive(true);
                determineBtn.GetComponent<UISprite>().SetAnchor(anchorTarget, 99, -51, 247, 33);
                cancelBtn.GetComponent<UISprite>().SetAnchor(anchorTarget, -242, -51, -98, 33);
                break;
        }
    }

    //通过错误ID提示框
    public void ShowPromptBoxByErrorID(UIRootControl uiRootControl, short msgTag, short ErrorID, string[] paramArr = null, PROMPTBOXTYPE BoxType = PROMPTBOXTYPE.ONLY_CLOSE) {
        // RemoveZero and string.Format only run when parameters are given. With no parameters the
        // tip text is shown exactly as stored.
        string promptMsg = UnityHelp.GetTipsStringById(ErrorID);
        if (paramArr != null && paramArr.Length > 0) {
            promptMsg = string.Format(PublicFunction.GetInstance().RemoveZero(promptMsg), paramArr);
        }
		PROMPTBOXTYPE finalBoxType;
		// The tip's own type overrides the caller's BoxType, so the parameter only matters when it
		// is DETERMINE_AND_CANCLE_AND_MIDDLE.
		if(BoxType != PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE){
			finalBoxType = (PROMPTBOXTYPE)StandardDataScript.GetInstance().GetTipsById(ErrorID).tipstype;
		}else{
			finalBoxType = BoxType;
		}
        this.ShowPromptBoxByMsg(uiRootControl, msgTag, promptMsg, finalBoxType);
    }

    //通过物品列表提示框
    public void ShowPromptBoxByGoods(UIRootControl uiRootControl, short msgTag, List<PromptGoodsInfoStruct> goodsInfoList, PROMPTBOXTYPE boxType = PROMPTBOXTYPE.ONLY_DETERMINE) {
        this.gameObject.SetActive(true);

        // The message label is hidden so the goods grid stands alone. ShowPromptBoxByMsg later
        // still writes empty markup into it.
        this.gameObject.transform.FindChild("Panel/Sp_PromptBox_bg/Lb_PromptBox_Text").gameObject.SetActive(false);
        // The box is already active while this runs, but its buttons are only set up when the
        // coroutine ends.
        StartCoroutine(this.ShowGoods(uiRootControl, msgTag, goodsInfoList, boxType));
    }

    //显示物品
    private IEnumerator ShowGoods(UIRootControl uiRootControl, short msgTag, List<PromptGoodsInfoStruct> goodsInfoList, PROMPTBOXTYPE boxType = PROMPTBOXTYPE.ONLY_DETERMINE) {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI")) {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }
        GameObject goodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);
        if (goodsUIPre == null) {
            Debug.Log("ItemGoodsUI 加载失败");
        }
        Transform goodsView = this.gameObject.transform.FindChild("Panel/Sp_PromptBox_bg/Sv_PromptBox_Goods");
        goodsView.gameObject.SetActive(true);
        int index = 0;
        // The grid has up to 4 columns, 160 apart, centred around x = 0. With c = min(count, 4),
        // startPos = (c-1) * -80. For example, 3 goods give startPos -160 and x = -160, 0, 160.
        // With 6 goods, row 0 spans x -240 to 240 at y 33, and items 4 and 5 go to row 1 at y
        // -107.
        int startPos = ((goodsInfoList.Count > 4 ? 4 : goodsInfoList.Count) - 1) * -80;
        foreach (PromptGoodsInfoStruct goods in goodsInfoList) {
            // Entries with a non-positive type or amount are skipped and take no grid slot, though
            // c above still counts them.
            if (goods.goods_type > 0 && goods.goods_num > 0) {
                Transform ins_goosUIPre = Object.Instantiate(goodsUIPre.transform) as Transform;
                ins_goosUIPre.parent = goodsView;
                ins_goosUIPre.localPosition = new Vector3(startPos + (index % 4) * 160, 33 - (index / 4) * 140, 0);
                ins_goosUIPre.localScale = Vector3.one;
                ins_goosUIPre.gameObject.SetActive(true);
                ins_goosUIPre.GetComponent<ItemGoodsUI>().SetGoodsInfo(goods, true, this.transform, true, true );
                index++;
            }
        }
        Transform Scrollbar = this.gameObject.transform.FindChild("Panel/Sp_PromptBox_bg/ScorllBar");
        Scrollbar.gameObject.SetActive(true);
        // The scroll bar is reset to 0 each time goods are shown.
        Scrollbar.GetComponent<UIScrollBar>().value = 0;
        this.ShowPromptBoxByMsg(uiRootControl, msgTag, string.Empty, boxType);
    }

    //按钮响应
    public override void ButtonClick(string btnName) {
        // Every branch tells the owner before HidePromptBox runs. An unknown button name sends
        // nothing.
        switch (btnName) {
            case "Btn_PromptBox_Close":
                if (_uiRootControl != null) {
                    this._uiRootControl.PromptBoxResponse(this._msgTag, PROMPTBOXTAG.CLOSE);
                }
                // The close button always dismisses the box, even when auto-destroy was not
                // requested.
                bAutoDestroy = true;
                break;
            case "Btn_PromptBox_Determine":
                if (_uiRootControl != null) {
                    this._uiRootControl.PromptBoxResponse(this._msgTag, PROMPTBOXTAG.DETERMINE);
                }
                break;
            case "Btn_PromptBox_Cancel":
                if (_uiRootControl != null) {
                    this._uiRootControl.PromptBoxResponse(this._msgTag, PROMPTBOXTAG.CANCLE);
                }
                break;
            case "Btn_PromptBox_Middle":
                if(_uiRootControl != null){
                    this._uiRootControl.PromptBoxResponse(this._msgTag,PROMPTBOXTAG.MIDDLE);
                }
                break;
            default:
                break;
        }

        // Called after every click, so a box with the flag set closes whichever button was
        // pressed.
        HidePromptBox();
    }

    //关闭提示框
    private void HidePromptBox() {
        // The object is deactivated first because Destroy only takes effect at the end of the
        // frame, so the box disappears at once.
        if (bAutoDestroy) {
            gameObject.SetActive(false);
            bAutoDestroy = false;
            Destroy(gameObject);
        }
    }
}

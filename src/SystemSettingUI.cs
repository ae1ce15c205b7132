/*
 * Runs the settings panel: music and sound-effect toggles, news, handbook, a re-login prompt and a
 * gift-code exchange dialog. Each toggle flips a GlobalSetting flag, saves it to PlayerPrefs and
 * animates its button with a TweenPosition, and the button stays locked until that tween's
 * onFinished handler, added in Init and removed in Hide, unlocks it. For exchange,
 * SendExchangeCodeToServer builds a payload whose layout depends on the channel tag, disables the
 * exchange button and opens a block layer. OnExchanged, registered in Init, parses the reply into
 * fields, and Update then closes the block layer, builds the item list and shows the rewards or an
 * error tip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SystemSettingUI : UIRootControl
{
	/// <summary>
	/// Set in Init; the exchange path and several buttons read it, so they rely on Show having run
	/// Init first.
	/// </summary>
	private DataManager commonDataManager;

	public Transform btn_Music;
	public Transform btn_SoundEffect;
    public Transform btn_UserCenter;

    private uint giftID;


	/// <summary>
	/// Click locks: each goes false while its toggle tween plays and back to true in the matching
	/// anim-finished handler.
	/// </summary>
	private bool isBtnMusicEnabled = true;	
	private bool isBtnSoundEffectEnabled = true;
	/// <summary>
	/// Set by OnExchanged and cleared by Update, so each server reply is handled once;
	/// isExchangeSuccess records whether the reply's result code was 0.
	/// </summary>
	private bool isExchanged ;
    private bool isExchangeSuccess ;

    /// <summary>
    /// Rewards shown after a successful exchange; OnExchanged fills it for SDK channels and
    /// LoadItem fills it for nosdk.
    /// </summary>
    public List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();

    void Awake()
    {
        btn_UserCenter = transform.FindChild("Btn_UserCenter");
    }

    void Start()
    {
        // The user center button is always hidden when the panel starts.
        bool UserCenterShow = false;
        btn_UserCenter.gameObject.SetActive(UserCenterShow);
    }

    void Update()
    {
        //礼包兑换信息由网络回调OnExchanged运行
        if (isExchanged)
        {
            // Closes the block layer opened when the code was sent, then clears the flag before
            // handling the result.
            this.commonDataManager.CloseBlocklayer();
            isExchanged = false;
            if (isExchangeSuccess)
            {        
                 
                //由于联通的兑换码是服务器分发的，需要向服务器请求物品ID，渠道包将物品的ID 写死在客户端
                string channelTag = this.commonDataManager.GetChannelTag();
                if (channelTag == "nosdk")
                {
                    // For nosdk the reply carries only giftID, so the items are read from the
                    // local gift reward table here.
                    LoadItem();
                }
                //显示获得物品的UI
                ShowReceivedGiftItemDlg();
                UnityHelp.PlayWindowScaleOutAnimation(this.transform.FindChild("GiftExchangeUI").gameObject, () => { }, null);
            }
            else
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(14102), null, 2f, true, false);
            }
            ((BoxCollider)this.transform.FindChild("GiftExchangeUI/Btn_Exchange").GetComponent<BoxCollider>()).enabled = true;
        }
    }

    public void Show(object param = null)
    {
        // Labels and Init run in the scale-in completion callback, not immediately.
        UnityHelp.PlayWindowScaleInAniamtion(this.gameObject, () =>
        {
            ResetLabel();
            Init();
            transform.FindChild("Mask").GetComponent<UISprite>().alpha = 0.99f;
        }, null, UnityHelp.GetFitScreenScale());
       
    }

    private void ResetLabel()
    {
        // Each caption comes from the tips string table by ID rather than from the prefab text.
        this.transform.FindChild("BG/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14086);
        this.transform.FindChild("Music/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14087);
        this.transform.FindChild("SoundEffect/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14088);
        this.transform.FindChild("Btn_ShowExchangeUI/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14089);
        this.transform.FindChild("GiftExchangeUI/BG/Sprite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14089);
        this.transform.FindChild("GiftExchangeUI/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14101);
        this.transform.FindChild("GiftExchangeUI/Btn_Exchange/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14090);
        this.transform.FindChild("Btn_ReLogin/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11031);
        this.transform.FindChild("Btn_News/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(29000);
        this.transform.FindChild("Btn_PicBook/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(135);
        this.transform.FindChild("Btn_UserCenter/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2091);
    }

	public void Hide()
	{
		// Tween handlers are removed inside the scale-out callback, just before Destroy, so the
		// tweens no longer call into this panel.
		UnityHelp.PlayWindowScaleOutAnimation(this.gameObject,()=>{
			EventDelegate.Remove(btn_Music.GetComponent<TweenPosition>().onFinished,OnMusicBtnAnimFinished);
			EventDelegate.Remove(btn_SoundEffect.GetComponent<TweenPosition>().onFinished,OnSoundEffectBtnAnimFinished);
			Destroy(this.gameObject);
		},null,UnityHelp.GetFitScreenScale());

	}

	private void Init()
	{
        this.commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		// Replaces any earlier gift-exchange callback on NetWorkManager with this panel's
		// OnExchanged.
		NetWorkManager.GetInstance().OnGiftExchanged = OnExchanged;
		//按钮动画播放完之后执行的事件设置
		EventDelegate.Add(btn_Music.GetComponent<TweenPosition>().onFinished, OnMusicBtnAnimFinished);
		EventDelegate.Add(btn_SoundEffect.GetComponent<TweenPosition>().onFinished, OnSoundEffectBtnAnimFinished);

		// When a setting is saved as off, the tween is run with zero duration so the button shows
		// the off state at once instead of animating.
		if(!GlobalSetting.isMusicOn)            
        {                   
			btn_Music.GetComponent<TweenPosition>().duration = 0f;                                  
			btn_Music.GetComponent<TweenPosition>().Toggle();           
			btn_Music.GetComponent<TweenPosition>().ResetToBeginning();
		}		

        if(!GlobalSetting.isSoundFxOn)          
        {                                               
			btn_SoundEffect.GetComponent<TweenPosition>().duration = 0f;                                          
			btn_SoundEffect.GetComponent<TweenPosition>().Toggle();     
			btn_SoundEffect.GetComponent<TweenPosition>().ResetToBeginning();
        }
    }

	//UI上按钮响应事件
	public override void ButtonClick (string btnName)
	{
		// Every button plays the click sound before its own action.
		UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform,"sfx_button_1",false,false,false);
		switch (btnName) {
            case "Btn_UserCenter":
                break;
			case "Mask":
			case "Btn_Back":
				Hide();
				break;
			case "Btn_Music":
				SwitchMusic();
				break;
			case "Btn_SoundEffect":
				SwitchSoundEffect();
				break;
			case "Btn_News":
                // News opens only when NewsNoticeManager holds at least one entry; otherwise error
                // 29003 is shown.
                if (NewsNoticeManager.GetInstance().newsDataList.Count > 0)
                {
                    this.commonDataManager.OpenFunctionUI("NewsNoticeUI", UnityHelp.GetTipsStringById(11000));
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 29003);
                }
				break;
			case "Btn_PicBook":
				commonDataManager.OpenFunctionUI("HandbookSystemUI");
				this.Hide();
				break;
            case "Btn_ReLogin":
			{
                // Tag 10 here is the value PromptBoxResponse matches to recognise this prompt.
                UnityHelp.ShowPromptBoxByMsg(this, 10, UnityHelp.GetTipsStringById(11030), this.transform, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE,-1,-1, UnityHelp.GetTipsStringById(11028), UnityHelp.GetTipsStringById(11031), UnityHelp.GetTipsStringById(11031)); 
			}
			break;
			case "Btn_ShowExchangeUI":
                // The mask is hidden while the dialog scales in and shown again in the completion
                // callback.
                this.transform.Find("GiftExchangeUI/Sp_Mask").gameObject.SetActive(false);
                UnityHelp.PlayWindowScaleInAniamtion(this.transform.FindChild("GiftExchangeUI").gameObject, () => { this.transform.Find("GiftExchangeUI/Sp_Mask").gameObject.SetActive(true); });
				break;
			case "Btn_CloseExchangeUI":
                this.transform.Find("GiftExchangeUI/Sp_Mask").gameObject.SetActive(false);
                UnityHelp.PlayWindowScaleOutAnimation(this.transform.FindChild("GiftExchangeUI").gameObject, () => { });
				break;
			case "Btn_Exchange":
                // The code is read from the input's label text.
                string codeStr = this.transform.FindChild("GiftExchangeUI/InputArea/Input/CodeText").GetComponent<UILabel>().text;
                SendExchangeCodeToServer(codeStr);
                break;
        }
	}

    //参数中的id、msgTag是建提示框的时候一起传进去的标志符，可用于多种询问提示框的情况下使用
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if (msgTag == 10)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.DETERMINE:
                    break;
                case PROMPTBOXTAG.CANCLE:
                    // Only CANCLE acts, logging out; DETERMINE does nothing here.
                    this.commonDataManager.ToLogout();
                    break;
            }
        }

    }

	//控制音乐音效开闭
	private void SwitchMusic()
	{
		// Clicks are ignored while the tween plays. Turning music off plays the tween forward,
		// turning it on plays it in reverse; the choice is saved as 0 or 1 under "isMusicOn" and
		// the root AudioSource is enabled to match.
		if (isBtnMusicEnabled) {
			if(GlobalSetting.isMusicOn){
				// Duration is set back to 0.13 on each switch because Init may have left it at 0.
				btn_Music.GetComponent<TweenPosition>().duration = 0.13f;
				btn_Music.GetComponent<TweenPosition>().PlayForward();
				GlobalSetting.isMusicOn = false;
				PlayerPrefs.SetInt("isMusicOn",0);
				NGUITools.GetRoot(this.gameObject).GetComponent<AudioSource>().enabled = false;
			}
			else
			{
                btn_Music.GetComponent<TweenPosition>().duration = 0.13f;
				btn_Music.GetComponent<TweenPosition>().PlayReverse();
				GlobalSetting.isMusicOn = true;
				PlayerPrefs.SetInt("isMusicOn",1);
				NGUITools.GetRoot(this.gameObject).GetComponent<AudioSource>().enabled = true;
			}
			isBtnMusicEnabled = false;
		}
	}

	//控制音乐音效开闭
	private void SwitchSoundEffect(){
		// Same pattern as SwitchMusic, saved under "isSoundFxOn", but no AudioSource is changed.
		if (isBtnSoundEffectEnabled) {
			if(GlobalSetting.isSoundFxOn){
				btn_SoundEffect.GetComponent<TweenPosition>().duration = 0.13f;
				btn_SoundEffect.GetComponent<TweenPosition>().PlayForward();
				GlobalSetting.isSoundFxOn = false;
				PlayerPrefs.SetInt("isSoundFxOn",0);
			}
			else
			{
				btn_SoundEffect.GetComponent<TweenPosition>().duration = 0.13f;
				btn_SoundEffect.GetComponent<TweenPosition>().PlayReverse();
				GlobalSetting.isSoundFxOn = true;
				PlayerPrefs.SetInt("isSoundFxOn",1);
			}
			isBtnSoundEffectEnabled = false;
		}
	}
	
	private void OnMusicBtnAnimFinished(){
		isBtnMusicEnabled = true;
	}
	
	private void OnSoundEffectBtnAnimFinished(){
		isBtnSoundEffectEnabled = true;
	}

	/*
	 * 发送激活码到服务器
	 * */
	private void SendExchangeCodeToServer(string code)
	{
        // Trimmed before the empty check, so a code of only spaces gets tip 14102, the same tip as
        // a failed exchange.
        code = code.Trim();
        byte[] numArry = System.Text.Encoding.UTF8.GetBytes(code);
        if (code == string.Empty)
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(14102), null, 2f, true, false);
        }
        else
        {
            /*54下的 sdk CDKEY 兑换兑换 接入流程*/
            byte[] bufferSend ;
            string channelTag = this.commonDataManager.GetChannelTag();
            if (channelTag == "nosdk")//CDKey兑换
            {
                // nosdk payload is a fixed 33 bytes: the UTF-8 code at offset 0 and zeros after
                // it; a code longer than 33 bytes makes CopyTo throw.
                bufferSend = new byte[33];
                bufferSend.Initialize();
                numArry.CopyTo(bufferSend, 0);
            }
            else //SDK CDKEY兑换
            {
                // SDK payload is three strings, channel tag, code and distribution key, each
                // preceded by a 2-byte ushort length from BitConverter in machine byte order; the
                // 6 covers those prefixes. With channel "abc" and code "K1234": 6+3+5+7 = 21
                // bytes, with prefixes at 0, 5 and 12 and the strings at 2, 7 and 14.
                int bufLen = 6;//4+2
                string realChannel = channelTag;
                // Lengths count characters, so the layout holds only while every character takes
                // one byte in Encoding.Default.
                ushort realChannelLen = (ushort)realChannel.Length;
                bufLen += realChannelLen;
                ushort cdKeyLen = (ushort)code.Length;
                bufLen += cdKeyLen;
                string distributeKey = "test";
                // "android" is the value that is sent.
                distributeKey = "android";
                ushort distributeKeyLen = (ushort)distributeKey.Length;
                bufLen += distributeKeyLen;
                bufferSend = new byte[bufLen];
                bufferSend.Initialize();
                int curIndex = 0;
                System.BitConverter.GetBytes(realChannelLen).CopyTo(bufferSend, curIndex);
                curIndex += 2;
                byte[] bytesChannel = System.Text.Encoding.Default.GetBytes(realChannel);
                bytesChannel.CopyTo(bufferSend, curIndex);
                curIndex += realChannelLen;
                System.BitConverter.GetBytes(cdKeyLen).CopyTo(bufferSend, curIndex);
                curIndex += 2;
                bytesChannel = System.Text.Encoding.Default.GetBytes(code);
                bytesChannel.CopyTo(bufferSend, curIndex);
                curIndex += cdKeyLen;
                System.BitConverter.GetBytes(distributeKeyLen).CopyTo(bufferSend, curIndex);
                curIndex += 2;
                bytesChannel = System.Text.Encoding.Default.GetBytes(distributeKey);
                bytesChannel.CopyTo(bufferSend, curIndex);
            }
            NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_EXCHANGE_CODE_P, bufferSend);
            Debug.Log("发送兑换礼包的消息至服务器");
            ((BoxCollider)this.transform.FindChild("GiftExchangeUI/Btn_Exchange").GetComponent<BoxCollider>()).enabled = false;
            commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform,string.Empty);
        }
	}

	/*解决从服务器返回的礼包兑换的信息*/
	private void OnExchanged(byte[] buffer)
    {
        int index = 0;
        // The first 4 bytes are the result code; 0 means success.
        uint result = System.BitConverter.ToUInt32(buffer, index); index += sizeof(uint);

        isExchangeSuccess = false;
        if (0 == result)
        {
            //如果是nosdk(联通包)，则接受来自服务器消息，礼包ID；
            string channelTag = this.commonDataManager.GetChannelTag();
            if (channelTag == "nosdk")
            {
                // For nosdk only the gift ID follows, at offset 4; its items are resolved later by
                // LoadItem.
                this.giftID = System.BitConverter.ToUInt32(buffer, index);
            }
            else//cdkey兑换礼包接受
            {
                itemList.Clear();
                // Item count at offset 4, then 9 bytes per entry: type (1), id (4), count (4).
                // With a count of 2 the entries start at 8 and 17 and the buffer needs 26 bytes.
                uint len = System.BitConverter.ToUInt32(buffer, index); index += sizeof(uint);
                for (int i = 0; i < len; i++)
                {
                    PromptGoodsInfoStruct tmpItem = new PromptGoodsInfoStruct();
                    tmpItem.goods_type = buffer[index]; index++;
                    tmpItem.goods_id = BitConverter.ToUInt32(buffer, index); index += 4;
                    tmpItem.goods_num = BitConverter.ToInt32(buffer, index); index += 4;
                    itemList.Add(tmpItem);
                    
                }
            }
           isExchangeSuccess = true;
        }
        // Set even when the result is non-zero, so Update still closes the block layer and shows
        // the failure tip.
        isExchanged = true;
    }

    /*
     * 联通苹果包是向服务器发送的礼包ID，服务器返回礼包ID，礼包内的物品从本地礼包奖励表读取
    */
    private void LoadItem()
    {
        itemList.Clear();
        // The table row for giftID has six reward slots; AddItem drops any slot whose id or count
        // is 0.
        Gift_reward_info giftData = StandardDataScript.GetInstance().GetGiftRewardById(giftID);
        AddItem(giftData.reward_item1_id, giftData.reward_item1_num, giftData.reward_item1_type);
        AddItem(giftData.reward_item2_id, giftData.reward_item2_num, giftData.reward_item2_type);
        AddItem(giftData.reward_item3_id, giftData.reward_item3_num, giftData.reward_item3_type);
        AddItem(giftData.reward_item4_id, giftData.reward_item4_num, giftData.reward_item4_type);
        AddItem(giftData.reward_item5_id, giftData.reward_item5_num, giftData.reward_item5_type);
        AddItem(giftData.reward_item6_id, giftData.reward_item6_num, giftData.reward_item6_type);
    }

    private void AddItem(uint itemId, uint num, byte type)
    {
        if (itemId > 0 && num > 0)
        {
            PromptGoodsInfoStruct item = new PromptGoodsInfoStruct();
            item.goods_id = itemId;
            item.goods_num = (int)num;
            item.goods_type = type;
            itemList.Add(item);
        }
    }

    private void ShowReceivedGiftItemDlg()
    {
        // Items are copied into a new list for the prompt box; any entry with goods_id 30001 is
        // also reported to TalkingDataPlug with its count as a CDKEY_Exchange reward.
        List<PromptGoodsInfoStruct> giftItemList = new List<PromptGoodsInfoStruct>();
        foreach (PromptGoodsInfoStruct item in itemList)
        {
            giftItemList.Add(item);
            if (item.goods_id == 30001)
            {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(item.goods_num, TalkingDataPlug.Reward.CDKEY_Exchange);
            }
        }
        UnityHelp.ShowPromptBoxByGoods(this, 0, giftItemList);
    }
}

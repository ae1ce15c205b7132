/*
 * Runs a team rename popup. It shows how many of item 10104 the player holds and lets the player
 * type or randomize a name. On confirm it checks the item count, the length and banned words, then
 * sends a 20-byte UTF-8 name request. Show must run first, because it subscribes the close and
 * reply handlers, and InitUI fills commonDataManager and label_name. The network reply only stores
 * its result; Update picks that up in the frame loop, closes the blocking layer and, on success,
 * updates the role data and the team survey panel before destroying the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeamRenameUI : UIRootControl 
{
    DataManager commonDataManager;

    UILabel label_name;

    /// <summary>
    /// Result code of the last rename reply; 0 means success and is the only case in which
    /// returnNewNameString is refreshed.
    /// </summary>
    int errorNum = 0;
    /// <summary>
    /// Set by OnChangeNameReturn and cleared by Update, so each reply is handled once inside the
    /// frame loop.
    /// </summary>
    bool bGetChangeNameReturn = false;
    string returnNewNameString;

    public TeamRenameUI()
    {
        
    }

    public void Show(object param = null)
    {
        UnityHelp.PlayWindowScaleInAniamtion(base.gameObject, null, transform.FindChild("BG/Mask").GetComponent<UISprite>());
        // Subscribing to page hide makes any page change close and destroy this popup through
        // Hide.
        UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(Hide);
        NetWorkManager.GetInstance().OnChangeName += new NetWorkManager.GC_CHANGE_NAME_P(this.OnChangeNameReturn);
       
        InitUI();
    }

    public void Hide()
    {
        
        // Removing a newly built delegate works because delegates compare equal by target and
        // method, so this undoes the subscriptions made in Show; without it the managers would
        // keep calling a destroyed object.
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(Hide);
        NetWorkManager.GetInstance().OnChangeName -= new NetWorkManager.GC_CHANGE_NAME_P(this.OnChangeNameReturn);
        gameObject.SetActive(false);
        GameObject.Destroy(base.gameObject);
    }

    void InitUI()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        label_name = transform.FindChild("Tex_TeamName/Input/LabelAccount").GetComponent<UILabel>();

        transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2033);
        transform.FindChild("Tip/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2034);

        Transform btn = transform.FindChild("Btn_Confirm");

        btn.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2035);

        UISprite iconSprite = btn.FindChild("Cost/icon").GetComponent<UISprite>();
        int count = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10104);
        // Shows held over required: 3 held gives a white "3/1" and 0 held gives a red "0/1"; the
        // trailing [-] closes the NGUI color opened by the prefix.
        btn.FindChild("Cost/label_money").GetComponent<UILabel>().text = (count > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) + count + "/1[-]";

        AssetsManager.GetInstance().SetUIAtlas(iconSprite, "NAtlas", "icon_renameCard");
        btn.FindChild("Cost/icon").localPosition = new Vector3(-26.0f, 4.0f, 0);
    }
    private IEnumerator SetIconSprite(UISprite iconSprite, string atlas, string spriteName)
    {
        AssetsManager.GetInstance().SetUIAtlas(iconSprite, atlas, spriteName);
        yield return null;
    }
    

    // BUTTON
  
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            case "Btn_Close":
            case "Mask":
                {
                    // The popup is destroyed only in the scale-out callback, so the animation
                    // finishes on a live object before Hide runs.
                    UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, new EventDelegate.Callback(() =>
                    {
                        Hide();
                    }), transform.FindChild("BG/Mask").GetComponent<UISprite>());

                }
                break;
            case "Btn_RandomName":
                {
                    label_name.text = StandardDataScript.GetInstance().GetRandName();
                }
                break;
            case "Btn_Confirm":
                {
                    //判断道具
                    if (EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10104) <= 0)
                    {
                        // With none of item 10104 held, a confirm/cancel prompt tagged 2062 is
                        // shown and no request is sent.
                        UnityHelp.ShowPromptBoxByErrorID(this, 2062, 2062, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(2122), UnityHelp.GetTipsStringById(11001), string.Empty);
                        return;
                    }
                    // Length is checked on the untrimmed text, while the banned-word check and the
                    // request use the trimmed text; trimming only removes characters, so a name
                    // that passed still fits in 20 UTF-8 bytes.
                    if (!CheckTeamName())
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 25013);
                    }
                    else if (UnityHelp.HasSensitiveWordInMsg(label_name.text.Trim(), 3))//敏感字屏蔽修改粗狂符检测
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 2092);
                    }
                    else
                    {
                        // The blocking layer stops further input until Update closes it once a
                        // reply has been handled.
                        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, String.Empty, 1.0f, 100);
                        RequestChangeNameByString(label_name.text.Trim());
                    }
                }
                break;
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch (msgTag)
        {
            case 2062:
                {
                    switch (resultTag)
                    {
                        case PROMPTBOXTAG.DETERMINE:
                            {
                                // Confirming the missing-item prompt opens the shop UI; cancel and
                                // every other tag do nothing.
                                commonDataManager.OpenFunctionUI("ShoppingCityUI");
                            }
                            break;
                        default:
                            {

                            }
                            break;
                    }
                }
                break;
            default:
                {

                }
                break;
        }
    }

    bool CheckTeamName()
    {
        // Name must be 2 to 12 characters and 4 to 18 bytes in the default encoding, so "ab"
        // passes only if it takes at least 4 bytes there, and fit the 20-byte UTF-8 name field.
        int namelength = label_name.text.Length;
        int encodinglength = System.Text.Encoding.Default.GetBytes(label_name.text).Length;
        if (encodinglength >= 4 && encodinglength <= 18 && namelength >= 2 && namelength <= 12 && System.Text.Encoding.UTF8.GetByteCount(label_name.text) <= 20)
        {
            return true;
        }
        return false;
    }

    #region 请求更改名称

    // 请求
    void RequestChangeNameByString(String name)
    {
        // Fixed 20-byte name field, zero-filled past the name; CopyTo throws if the UTF-8 bytes
        // exceed 20, which CheckTeamName rules out beforehand.
        byte[] buffer = new byte[20];
        int offset = 0;

        // 玩家名字
        System.Text.Encoding.UTF8.GetBytes(name).CopyTo(buffer, offset);
        offset += 20;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHANGE_NAME_P, buffer);

    }

    // 返回
    void OnChangeNameReturn(byte[] buffer)
    {
        int offset = 0;
        // Reply layout: a 4-byte error code, then, on success, a 20-byte zero-padded UTF-8 name.
        errorNum = (int)BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        if (errorNum == 0)
        {
            byte[] nameBytes = new byte[20];
            // Copying exactly 20 bytes needs a reply of at least 24 bytes; the decoded string is
            // then cut at its first NUL, so "Ann" plus 17 zero bytes becomes "Ann".
            Buffer.BlockCopy(buffer, offset, nameBytes, 0, 20);

            // 获取名字
            string trueName = System.Text.Encoding.UTF8.GetString(nameBytes).Split('\0')[0];
            RoleManager.getInstance().m_userInfo.RoleName = trueName;
            returnNewNameString = trueName;
        }
        // Set even on failure so Update can still close the blocking layer and show the error.
        bGetChangeNameReturn = true;
    }

    void Update()
    {
        if (bGetChangeNameReturn)
        {
            bGetChangeNameReturn = false;
            commonDataManager.CloseBlocklayer();
            if (errorNum == 0)
            {
                UnityHelp.ShowNoteUIByErrorID(this, 2037, new String[] { returnNewNameString });
                // Destroy takes effect at the end of the frame, so the lines after Hide still run;
                // they need a TeamSurveyUI at MainWindowUI/TeamSurveyUI under the UI root.
                Hide();
                RoleManager.getInstance().isRefreshPlayerInfo = true;
                NGUITools.GetRoot(gameObject).transform.FindChild("MainWindowUI/TeamSurveyUI").GetComponent<TeamSurveyUI>().UpdateTeamName(returnNewNameString);
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)errorNum);
            }
        }
    }

    #endregion
}

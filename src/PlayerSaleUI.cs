/*
 * Shows the players picked for sale, their count and total price, and sends the sale request.
 * SetSelectInfo stores the selection and builds the rows, and Btn_ToSale packs the IDs into a
 * packet. Show subscribes to the sell reply and Hide unsubscribes; the reply only sets a flag, and
 * Update reacts on the next frame by reopening the choose list and showing a note. Each return to
 * the choose list, whether by button, prompt or after a sale, goes through ShowPlayerListUI, whose
 * callback hides and destroys this screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerSaleUI : UIRootControl
{

    public UIButton BtnPlayerSale;
    public UIButton BtnToSale;
    public UIButton BtnToCancle;

    public UILabel LbSelectedCount;
    public UILabel LbTotalPrice;
    public UIGrid GridList;

    /// <summary>
    /// Taken from SetSelectInfo and shown as-is in the labels.
    /// </summary>
    private int m_SelectPlayerCount;
    private int m_SelectPlayerTotalPrice;

    private int ListType;

    private Transform[] RoleArray;

    private List<ulong> SelectPlayerList;
    private List<ulong> PurplePlayerList;

    private delegate void CallbackShowUI(Transform obj);
    /// <summary>
    /// Set by the network callback and consumed in Update.
    /// </summary>
    private bool b_SaleSucceed = false;

    /// <summary>
    /// Makes Init reset b_SaleSucceed only on the first Show; later Shows keep its value.
    /// </summary>
    private bool bInit = false;

    void Init()
    {
        if (bInit)
        {
            return;
        }
        b_SaleSucceed = false;
        bInit = true;
    }

    public void Show(object param = null)
    {
        // Show clears noMainBtnPage and Hide sets it again.
        MainWindowManager.GetInstance().noMainBtnPage = false;
        gameObject.SetActive(true);
        AddEvent();
        Init();
    }

    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        MainWindowManager.GetInstance().noMainBtnPage = true;
        CleanEvent();
        DestroyGridItem();
        this.gameObject.SetActive(false);
    }

    void AddEvent()
    {
        NetWorkManager.GetInstance().OnGetPlayerSell += OnGetPlayerSell;
    }

    void CleanEvent()
    {
        NetWorkManager.GetInstance().OnGetPlayerSell -= OnGetPlayerSell;
    }

    void Update()
    {
        if (b_SaleSucceed)
        {
            // Cleared first so one sell reply triggers exactly one return and one note.
            b_SaleSucceed = false;
            ShowPlayerListUI();
            UnityHelp.ShowNoteUIByErrorID(this, 25);
        }
    }

    void ShowPlayerListUI()
    {
        CallbackShowUI callback = CallbackShowPlayerSaleUI;
        // Opens the choose list with 2 as its parameter; the callback tears this screen down once
        // the list exists.
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerChooseListUI", 2, callback);
    }
    void CallbackShowPlayerSaleUI(Transform uiTransform)
    {
        Hide();
        GameObject.Destroy(gameObject);
    }

    void OnGetPlayerSell(byte[] buffer)
    {
        b_SaleSucceed = true;
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_ToSale":
                SendPlayerSaleInfoPack();
                break;
            case "Btn_Back":
                ShowPlayerListUI();
                Hide();
                break;
            default:
                break;
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        // Only prompt tag 1 is handled: close and confirm both return to the choose list, while
        // cancel keeps this screen.
        if (msgTag == 1)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.CLOSE:
                    ShowPlayerListUI();
                    Hide();
                    break;
                case PROMPTBOXTAG.DETERMINE:
                    ShowPlayerListUI();
                    Hide();
                    break;
                case PROMPTBOXTAG.CANCLE:
                    
                    break;
                default:
                    break;

            }
        }
    }

    /// <summary>
    /// 设置选中出售球员的ID
    /// </summary>
    public void SetSelectInfo(List<ulong> list_SelectPlayerList,List<ulong> list_PurplePlayerList, int totalPrice)
    {
        SelectPlayerList = new List<ulong>();
        PurplePlayerList = new List<ulong>();
        m_SelectPlayerTotalPrice = 0;

        // The caller's lists are kept by reference, so later changes to them alter what
        // SendPlayerSaleInfoPack sends.
        SelectPlayerList = list_SelectPlayerList;
        PurplePlayerList = list_PurplePlayerList;

        m_SelectPlayerCount = SelectPlayerList.Count;
        m_SelectPlayerTotalPrice = totalPrice;
        AddGridListItem(list_SelectPlayerList);
    }

    public void AddGridListItem(List<ulong> list_SelectPlayerList)
    {
        // Old rows are removed first; an empty list still updates the labels and button below.
        DestroyGridItem();
        if (list_SelectPlayerList.Count > 0)
        {
            RoleArray = new Transform[list_SelectPlayerList.Count];
            int i = 0;
            GameObject listLableObj = AssetsManager.GetInstance().GetUIObject("PlayerList_Label");
            if (listLableObj == null)
            {
                Debug.Log("PlayerList_Label 加载失败");
                // Returning here also skips the label and button setup below.
                return;
            }
            foreach (ulong tempPlayerID in list_SelectPlayerList)
            {
                // Row i goes into RoleArray[i] and starts at y offset 0.3 * i before the grid
                // repositions it.
                Transform t = (Instantiate(listLableObj, new Vector3(0.8f, 0.3f * i, 0), new Quaternion(0f, 0f, 0f, 1f)) as GameObject).transform;
                RoleArray[i] = t;
                t.GetComponent<PlayerIconItemInfo>().SetPlayerIconInfo(tempPlayerID);
                t.parent = GridList.transform;
                // Scale is reset after reparenting, because setting parent keeps the world scale.
                t.localScale = new Vector3(1f, 1f, 1f);
                i++;
            }
        }
        
        transform.FindChild("Windows_Bg").FindChild("ScrollBar").GetComponent<UIScrollBar>().value = 0;
        GridList.gameObject.GetComponent<UIGrid>().repositionNow = true;
        // The collider on BtnPlayerSale is disabled so it takes no clicks.
        BtnPlayerSale.gameObject.GetComponent<BoxCollider>().enabled = false;

        LbSelectedCount.gameObject.SetActive(true);
        LbTotalPrice.gameObject.SetActive(true);
        BtnToSale.gameObject.SetActive(true);

        LbSelectedCount.text = m_SelectPlayerCount.ToString();
        LbTotalPrice.text = m_SelectPlayerTotalPrice.ToString();
    }

    /// <summary>
    /// 删除Grid中列表
    /// </summary>
    private void DestroyGridItem()
    {
        for (int i = 0; i < GridList.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount does not drop during the
            // loop; DetachChildren then removes the rows from the grid at once.
            UnityEngine.Object.Destroy(GridList.transform.GetChild(i).gameObject);
        }
        GridList.transform.DetachChildren();
    }

    /// <summary>
    /// 发送出售球员的包协议。
    /// </summary>
    private void SendPlayerSaleInfoPack()
    {
        
        NetBitStream pBitStream = new NetBitStream();
        byte[] bytes = new byte[1024];
        bytes.Initialize();
        // Layout: bytes 0-3 a fixed value, 4-5 the body length, 6-7 the value 350, then a 4-byte
        // count and 8 bytes per ID.
        Array.Copy(BitConverter.GetBytes(305419896), bytes, 4);
        int index = 0;
        index += 6;
        Array.Copy(BitConverter.GetBytes((ushort)350), 0, bytes, index, 2);
        index += 2;

        int sellCount = SelectPlayerList.Count;
        Array.Copy(BitConverter.GetBytes(sellCount), 0, bytes, index, 4);
        index += 4;
        foreach (ulong id in SelectPlayerList)
        {
            Array.Copy(BitConverter.GetBytes(id), 0, bytes, index, 8);
            index += 8;
        }

        // The length counts from byte 4; e.g. 3 IDs end at index 8 + 4 + 24 = 36, so 32 is
        // written.
        if (index >= 4)
        {
            Array.Copy(BitConverter.GetBytes((ushort)(index - 4)), 0, bytes, 4, 2);
        }
        else
        {
            return;
        }
        pBitStream.BYTES = bytes;
        pBitStream.BodyLength = (int)(index - 4);
        NetWorkManager.GetInstance().SendToGameServer(pBitStream);
        Debug.Log("发送出售球员的消息包至服务器");
    }
}

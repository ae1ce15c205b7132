/*
 * Runs the handbook page. Two top buttons choose players or equipment, a row of sub-type buttons
 * chooses a position or equipment type, and a table lists one HandbookItem row for each quality
 * found for that choice. Show registers the page with UIPageManager, and InitUI caches transforms
 * and fills in the big-button progress. SetFirstClassBtnState then rebuilds the sub-type buttons
 * and rows for the category in HandbookDataManager.curBigType. Clicks change curBigType or
 * curSmallType on the shared data manager and rebuild only what changed, and Hide unregisters,
 * unloads the page atlas and destroys the page object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图鉴系统主页面
/// </summary>
public class HandbookSystemUI : UIRootControl
{
    /// <summary>
    /// Same instance as HandbookDataManager.GetInstance(), so its selection outlives this page
    /// unless disposed. Showing again starts in the last big category with the first sub-type.
    /// </summary>
    private HandbookDataManager dataManager;

    private Transform btn_typePlayer;
    private Transform btn_typeEquipment;

    private Transform smallTypeBtnGrid;
    private Transform smallTypeBtnPrefab;

    private Transform handbookItemsTable;
    private Transform handbookItemPrefab;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Show(object param = null)
    {
        gameObject.SetActive(true);
        UIPageManager.GetInstance().HideUiPages();
        // Lets UIPageManager close this page through Hide; Hide removes the same handler.
        UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(Hide);
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.HandbookSystemUI);

        // InitUI must run first, because it assigns btn_typePlayer and btn_typeEquipment, which
        // SetFirstClassBtnState uses.
        this.InitUI();
        this.SetFirstClassBtnState();
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitUI()
    {
        dataManager = HandbookDataManager.GetInstance();

        this.transform.FindChild("header/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(32000);

        UISprite infoBoxBg = transform.FindChild("Windows_Bg/InfoBox/Bg").GetComponent<UISprite>();
        // Only the background width depends on the resolution type; the height is 530 either way.
        if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1333)
        {
            infoBoxBg.width = 739;
            infoBoxBg.height = 530;
        }
        else
        {
            infoBoxBg.width = 810;
            infoBoxBg.height = 530;
        }

        Transform centerInfoBox = transform.FindChild("Windows_Bg/InfoBox/CenterInfoBox");

        this.smallTypeBtnGrid = centerInfoBox.FindChild("Top/Grid");
        this.smallTypeBtnPrefab = centerInfoBox.FindChild("Top/HandbookSmallTypeBtn");

        handbookItemsTable = centerInfoBox.FindChild("Bottom/Table");
        handbookItemPrefab = centerInfoBox.FindChild("Bottom/HandbookItem");

        // The coroutine does not yield until its last line, so StartCoroutine runs all its setup
        // at once and the button transforms are assigned before Show continues.
        StartCoroutine(SetBigTypeBtnsInfo());
    }

    //球员 和 装备大类按纽
    private IEnumerator SetBigTypeBtnsInfo()
    {
        btn_typePlayer = base.transform.FindChild("Windows_Bg/BtnList/Btn_Player");
        btn_typePlayer.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(32013);

        uint totalPlayerNum = 0;
        uint ownPlayerNum = 0;
        //根据类型计算总球员个数
        for (int i = 0; i < playerTypeArr.Length; i++)
        {
            // Totals count static-data entries per position, while owned counts are distinct owned
            // model IDs; both are summed over the five positions.
            uint totalNum = (uint)(StandardDataScript.GetInstance().GetPlayerBaseInfoListByPos(playerTypeArr[i])).Count;
            totalPlayerNum += totalNum;

            uint ownNum = (uint)HandbookDataManager.GetInstance().GetOwnPlayerModelIdListByPlayerPos(playerTypeArr[i]).Count;
            ownPlayerNum += ownNum;
        }
        //根据类型设置页面
        //Player
        btn_typePlayer.FindChild("ProgressBg").GetComponent<UIProgressBar>().value = ((float)ownPlayerNum) * 1.0f / ((float)totalPlayerNum);
        btn_typePlayer.FindChild("ProgressBg/Value_Progress").GetComponent<UILabel>().text = ownPlayerNum + "/" + totalPlayerNum;

        btn_typeEquipment = base.transform.FindChild("Windows_Bg/BtnList/Btn_Equipment");
        btn_typeEquipment.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(32014);

        uint totalEquipNum = 0;
        uint ownEquipNum = 0;
        //根据类型计算总装备个数
        for (int i = 0; i < equipTypeArr.Length; i++)
        {
            uint totalNum = (uint)(StandardDataScript.GetInstance().GetEquipInfoListByEquipType(equipTypeArr[i])).Count;
            totalEquipNum += totalNum;
            uint ownNum = (uint)HandbookDataManager.GetInstance().GetOwnEquipModelIdListByEquipType(equipTypeArr[i]).Count;
            ownEquipNum += ownNum;
        }
        //根据类型设置页面
        //Equipment  
        btn_typeEquipment.FindChild("ProgressBg").GetComponent<UIProgressBar>().value = ((float)ownEquipNum) * 1.0f / ((float)totalEquipNum);
        btn_typeEquipment.FindChild("ProgressBg/Value_Progress").GetComponent<UILabel>().text = ownEquipNum + "/" + totalEquipNum;

        yield return null;
    }

    //左侧类型按纽
    private IEnumerator CreateSmallTypeBtns()
    {
        //清空当前按纽
        for (int i = 0; i < smallTypeBtnGrid.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame, so DetachChildren is what takes
            // the old buttons off the grid now. Without it, Reposition and GetChild would still
            // see them.
            Destroy(smallTypeBtnGrid.GetChild(i).gameObject);
        }
        smallTypeBtnGrid.DetachChildren();

        //创建新的
        if (dataManager.curBigType == 1)
        {
            for (int i = 0; i < playerTypeArr.Length; i++)
            {
                Transform smallTypeBtn = Instantiate(smallTypeBtnPrefab) as Transform;
                smallTypeBtn.parent = this.smallTypeBtnGrid;
                smallTypeBtn.name = "HandbookSmallTypeBtn";
                smallTypeBtn.localScale = Vector3.one;
                smallTypeBtn.localPosition = Vector3.zero;
                smallTypeBtn.gameObject.SetActive(true);

                uint totalNum = (uint)(StandardDataScript.GetInstance().GetPlayerBaseInfoListByPos(playerTypeArr[i])).Count;
                uint ownNum = (uint)HandbookDataManager.GetInstance().GetOwnPlayerModelIdListByPlayerPos(playerTypeArr[i]).Count;

                // The button keeps the position's enum value, and its label uses tip ID 52 plus
                // the array position.
                smallTypeBtn.GetComponent<HandbookSmallTypeBtn>().SetBtnInfo((int)playerTypeArr[i], UnityHelp.GetTipsStringById((short)(52 + i)), totalNum, ownNum);
            }
            smallTypeBtnGrid.GetComponent<UIGrid>().Reposition();
        }
        else if (dataManager.curBigType == 2)
        {
            //临时处理
            for (int i = 0; i < equipTypeArr.Length; i++)
            {
                Transform smallTypeBtn = Instantiate(smallTypeBtnPrefab) as Transform;
                smallTypeBtn.parent = this.smallTypeBtnGrid;
                smallTypeBtn.name = "HandbookSmallTypeBtn";
                smallTypeBtn.localScale = Vector3.one;
                smallTypeBtn.localPosition = Vector3.zero;
                smallTypeBtn.gameObject.SetActive(true);

                uint totalNum = (uint)(StandardDataScript.GetInstance().GetEquipInfoListByEquipType(equipTypeArr[i])).Count;
                uint ownNum = (uint)HandbookDataManager.GetInstance().GetOwnEquipModelIdListByEquipType(equipTypeArr[i]).Count;

                smallTypeBtn.GetComponent<HandbookSmallTypeBtn>().SetBtnInfo((int)equipTypeArr[i], UnityHelp.GetTipsStringById((short)(32001 + i)), totalNum, ownNum);
            }
            smallTypeBtnGrid.GetComponent<UIGrid>().Reposition();
        }
        //设置当前选中按纽状态
        smallTypeBtnGrid.GetChild(dataManager.curSmallType).GetComponent<HandbookSmallTypeBtn>().SetBtnState(true);

        yield return null;
    }

    //物品
    private IEnumerator CreateHandbookItems()
    {
        //lazy load 
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }

        for (int i = 0; i < handbookItemsTable.childCount; i++)
        {
            Destroy(handbookItemsTable.GetChild(i).gameObject);
        }
        handbookItemsTable.DetachChildren();

        // Any value other than 1 is handled by the equipment branch here.
        if (dataManager.curBigType == 1)
        {   //球员
            EPlayPosition curPlayerPos = playerTypeArr[dataManager.curSmallType];
            // Qualities arrive largest first, so the highest-quality row is added first. Each is
            // passed as its value minus 1, and the row adds 1 back when it matches.
            foreach (int quality in dataManager.GetPlayerQualityListByPlayerPos(curPlayerPos))
            {
                Transform playerItem = Instantiate(handbookItemPrefab) as Transform;

                playerItem.parent = this.handbookItemsTable;
                playerItem.localScale = Vector3.one;
                playerItem.localPosition = Vector3.zero;
                playerItem.gameObject.SetActive(true);

                //得到hanbook item script
                playerItem.GetComponent<HandbookItem>().SetPlayerItemInfoByQuality(curPlayerPos, quality - 1);
            }
        }
        else
        {   //装备
            Equip_Type curEquipType = equipTypeArr[dataManager.curSmallType];
            foreach (int quality in dataManager.GetEquipQualityListByEquipType(curEquipType))
            {
                Transform equipItem = Instantiate(handbookItemPrefab) as Transform;
                equipItem.parent = this.handbookItemsTable;
                equipItem.localScale = Vector3.one;
                equipItem.localPosition = Vector3.zero;
                equipItem.gameObject.SetActive(true);

                equipItem.GetComponent<HandbookItem>().SetEquipItemInfoByQuality(curEquipType, (int)(quality - 1));
            }
        }

        // Rows already have their final height from SetGeneralInfo, which ran inside each setter,
        // so the table can be laid out now.
        handbookItemsTable.GetComponent<UITable>().Reposition();

        //设置滚动条 强制刷新 减少bug率
        transform.FindChild("Windows_Bg/InfoBox/CenterInfoBox/ProgressBg").GetComponent<UIProgressBar>().value = 0.0002f;

        yield return null;
    }

    public void Hide()
    {
        // A new delegate for the same method on the same instance compares equal, so this removes
        // the handler added in Show.
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(Hide);
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.HandbookSystemUI);

        //避免创建数据池 直接卸载不缓存
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("HandbookSystemUIAtlas");

        base.gameObject.SetActive(false);
        // The page object is destroyed rather than kept, so the transforms cached here go with it.
        Destroy(base.gameObject);
    }

    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        base.ButtonClick(btnName, gameobjcet);

        switch (btnName)
        {
            case "HandbookSmallTypeBtn":
                // SetBtnInfo stored the enum value, so subtracting 1 gives the array position and
                // child index. This holds only while the enum values of the array entries run 1,
                // 2, 3 and so on in array order.
                int typeIndex = gameobjcet.GetComponent<HandbookSmallTypeBtn>().typeIndex - 1;
                // Clicking the selected button does nothing. Otherwise the old button is reset,
                // the new one is highlighted, and only the item table is rebuilt.
                if (typeIndex != dataManager.curSmallType)
                {
                    smallTypeBtnGrid.GetChild(dataManager.curSmallType).GetComponent<HandbookSmallTypeBtn>().SetBtnState(false);
                    smallTypeBtnGrid.GetChild(typeIndex).GetComponent<HandbookSmallTypeBtn>().SetBtnState(true);
                    dataManager.curSmallType = typeIndex;
                    StartCoroutine(CreateHandbookItems());
                }
                break;
            default:
                break;
        }
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            case "Btn_Player":
                // Only a real change of category rebuilds; clicking the active big button is
                // ignored.
                if (dataManager.curBigType == 2)
                {
                    dataManager.curBigType = 1;
                    SetFirstClassBtnState();
                }
                break;
            case "Btn_Equipment":
                if (dataManager.curBigType == 1)
                {
                    dataManager.curBigType = 2;
                    SetFirstClassBtnState();
                }
                break;
            default:
                break;
        }
    }

    private void SetFirstClassBtnState()
    {
        if (dataManager.curBigType == 1)//1为EPlayPosition起始下标
        {
            AssetsManager.GetInstance().SetUIAtlas(this.btn_typePlayer.GetComponent<UISprite>(), "HandbookSystemUIAtlas", "btn_navigation_hover", true);
            AssetsManager.GetInstance().SetUIAtlas(this.btn_typeEquipment.GetComponent<UISprite>(), "HandbookSystemUIAtlas", "btn_navigation_normal", true);
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(this.btn_typePlayer.GetComponent<UISprite>(), "HandbookSystemUIAtlas", "btn_navigation_normal", true);
            AssetsManager.GetInstance().SetUIAtlas(this.btn_typeEquipment.GetComponent<UISprite>(), "HandbookSystemUIAtlas", "btn_navigation_hover", true);
        }
        // Every category change starts at the first sub-type, so the first child button is the one
        // highlighted.
        dataManager.curSmallType = 0;
        // CreateSmallTypeBtns finishes before StartCoroutine returns, while CreateHandbookItems
        // may pause for the asset load and fill the table later.
        StartCoroutine(CreateSmallTypeBtns());
        StartCoroutine(CreateHandbookItems());
    }

    /// <summary>
    /// 球员位置类型数组 与 装备类型数组
    /// </summary>
    private EPlayPosition[] playerTypeArr = new EPlayPosition[] { EPlayPosition.postion_pg, EPlayPosition.postion_sg, EPlayPosition.postion_sf, EPlayPosition.postion_pf, EPlayPosition.postion_c };
    private Equip_Type[] equipTypeArr = new Equip_Type[] { Equip_Type.equip_cuff, Equip_Type.equip_jersey, Equip_Type.equip_shoes, Equip_Type.equip_headwear };
}

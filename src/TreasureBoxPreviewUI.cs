/*
 * Shows a scrollable preview of twenty reward boxes, one for every fifth floor from 5 to 100. Show
 * activates the panel and registers it with the page manager. While the row array is unassigned,
 * it starts a coroutine that loads the row and goods prefabs and then builds every row in
 * AddGridItem. Later opens reuse the rows already built. Hide reverses the registration and sets
 * noMainBtnPage back to true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureBoxPreviewUI : MonoBehaviour 
{
    public UIGrid m_grid;

    private Transform[] m_treasureBoxItemArray;
    private bool m_isReset = false;

    public void Show(object param = null)
    {
        gameObject.SetActive(true);

        MainWindowManager.GetInstance().noMainBtnPage = false;
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PeakTreasureBoxPreviewUI);

        // Rows are built only while m_treasureBoxItemArray is still unassigned; AddGridItem
        // assigns it.
        if (m_treasureBoxItemArray == null)
        {
            StartCoroutine(LoadTreasureBoxItem());
        }

        // Returns the list to its start on every open.
        transform.FindChild("TreasureBoxList").GetComponent<UIScrollView>().ResetPosition();
    }

    public void Hide()
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PeakTreasureBoxPreviewUI);
        gameObject.SetActive(false);

        MainWindowManager.GetInstance().noMainBtnPage = true;
    }

    IEnumerator LoadTreasureBoxItem()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("TreasureBoxItem"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("TreasureBoxItem", "sceneUI/MainUI/TreasureBoxItem.unity3d"));
        }
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
        AddGridItem();
    }

    private void AddGridItem()
    {
        m_treasureBoxItemArray = new Transform[20];
        GameObject itemPrefab = AssetsManager.GetInstance().GetUIObject("TreasureBoxItem");
        if (itemPrefab == null)
        {
            Debug.Log("TreasureBoxItem 加载失败");
        }
        GameObject goodsPrefab = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        if (goodsPrefab == null)
        {
            Debug.Log("ItemGoodsUI 加载失败");
        }
        for (int i = 0; i < 20; i++)
        {
            m_treasureBoxItemArray[i] = Instantiate(itemPrefab.transform) as Transform;
            m_treasureBoxItemArray[i].parent = m_grid.transform;
            m_treasureBoxItemArray[i].localPosition = Vector3.zero;
            m_treasureBoxItemArray[i].localScale = Vector3.one;
            m_treasureBoxItemArray[i].gameObject.SetActive(true);
            // The collider is disabled while the row contents are filled and re-enabled once they
            // are placed.
            m_treasureBoxItemArray[i].GetComponent<BoxCollider>().enabled = false;

            m_treasureBoxItemArray[i].Find("Title/Lb_Title_Head").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(24013);
            m_treasureBoxItemArray[i].Find("Title/Lb_Title_Tail").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(24015);
            // Row i shows floor (i + 1) × 5, so row 0 shows 5 and row 19 shows 100; the reward
            // table is read at index level - 1, which is 4 to 99.
            int level = (i + 1) * 5;
            m_treasureBoxItemArray[i].Find("Title/Level/Lb_Level").GetComponent<UILabel>().text = level.ToString();

            string gadget = StandardDataScript.GetInstance().GetPeakRoadLevelInfoList()[level - 1].gadget;
            List<PromptGoodsInfoStruct> goodsList = UnityHelp.GetGoodsListFromString(gadget);
            for (int j = 0; j < goodsList.Count; j++)
            {
                // Goods of type 4 with id 40001 get no icon in the preview.
                if (goodsList[j].goods_type == 4 && goodsList[j].goods_id == 40001u)
                {
                    continue;
                }
                Transform item = Instantiate(goodsPrefab.transform) as Transform;
                item.parent = m_treasureBoxItemArray[i].FindChild("Grid");
                // Names use j + 1 even when entries are skipped, so a skipped entry leaves a gap
                // in the numbering.
                item.name = "ItemGoods_0" + (j + 1);
                item.gameObject.SetActive(true);
                item.GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsList[j],true,transform,true,true);
                item.localScale = Vector3.one;
                item.localPosition = Vector3.zero;
                item.localRotation = Quaternion.Euler(Vector3.zero);
            }

            // Each inner grid is repositioned after its goods are added, and the outer grid after
            // all rows exist.
            m_treasureBoxItemArray[i].FindChild("Grid").GetComponent<UIGrid>().repositionNow = true;
            m_treasureBoxItemArray[i].GetComponent<BoxCollider>().enabled = true;
        }
        m_grid.repositionNow = true;
        transform.FindChild("TreasureBoxList").GetComponent<UIScrollView>().ResetPosition();
    }
}

/*
 * Drives one sub-type button of the handbook: it shows a name and owned/total progress, keeps the
 * type value the page reads back on click, and switches between a larger hover sprite and a
 * smaller normal one.
 */
using UnityEngine;

public class HandbookSmallTypeBtn : UIRootControl 
{

    public int typeIndex;

    void Start () 
    {
	
	}
	
	
	void Update () 
    {
        
	}

    /// <summary>
    /// 设置按纽名字和当前进度
    /// </summary>
    public void SetBtnInfo(int _typeIndex, string btnName, uint totalNum, uint ownNum)
    {
        // Stores the enum value, not the list position; the page subtracts 1 to get this button's
        // child index.
        this.typeIndex = _typeIndex;
        base.transform.FindChild("Label_Name").GetComponent<UILabel>().text = btnName;
        base.transform.FindChild("Value_Progress").GetComponent<UILabel>().text = ownNum + "/" + totalNum;
        // Fills the bar with own/total, so 3 owned of 12 gives 0.25.
        base.transform.FindChild("ProgressBg").GetComponent<UIProgressBar>().value = ((float)ownNum) * 1.0f / ((float)totalNum);
    }

    /// <summary>
    /// 设置选中状态
    /// </summary>
    public void SetBtnState(bool isSelected)
    {
        UISprite spr = base.transform.GetComponent<UISprite>();
        if (isSelected)
        {
            spr.atlas = AssetsManager.GetInstance().GetUIAtlas("HandbookSystemUIAtlas",string.Empty);
            spr.spriteName = "btn_hover";
            spr.width = 119;
            spr.height = 119;
        }
        else
        {
            spr.atlas = AssetsManager.GetInstance().GetUIAtlas("HandbookSystemUIAtlas", string.Empty);
            spr.spriteName = "btn_normal";
            spr.width = 96;
            spr.height = 96;
        }
    }

}

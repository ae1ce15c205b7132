/*
 * Fills one row of a scrollable equipment list from an Equip_List record. Every frame it dims and
 * shrinks the row when it falls outside the visible window, and tweens it back to full size when
 * it comes into view. SetData must run first: it fills the labels, remembers the ids and attaches
 * the star effect for quality 4 or above. SetListItemOrder gives the row index that Update's
 * visibility check compares against the scroll position.
 */
using UnityEngine;

public class EquipItemInfoUI : UIRootControl
{
	public Transform _Equip_Icon;// 装备图片
	public Transform _Equip_Name;// 装备名字
	public Transform _Equip_Desc;// 装备描述
	public Transform _Equip_IntenLv;// 装备强化等级
	public Transform _Equip_IntenProBar;// 装备强化进度
	public Transform _Equip_IntenBtn;// 装备强化
	
	private uint _Equip_ItemID;
	private uint _Equip_GuID;
	private byte  _Equip_Quality;

	/// <summary>
	/// Row index in the list, set by SetListItemOrder and compared against the first visible row
	/// computed from the scroll offset.
	/// </summary>
	private int m_listOrder;
	// Use this for initialization
	void Start () {
	
	}
	// 装备ItemID
	public uint EquipIteamID
	{
		get { return _Equip_ItemID; }
		set { _Equip_ItemID = value; }
	}
	public uint EquipGuID
	{
		get {return _Equip_GuID;}
		set {_Equip_GuID = value;}
	}
	// 装备设置数据
	public void SetData(Equip_List edata) 
	{
		// 图标
		_Equip_Icon.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas(edata.equip_icon_atlas);
		_Equip_Icon.GetComponent<UISprite>().spriteName = edata.equip_icon_name;
		// 名字
		_Equip_Name.GetComponent<UILabel>().text = edata.equip_name;
		// 描述
		_Equip_Desc.GetComponent<UILabel>().text = edata.equip_desc;
		// 等级
		_Equip_IntenLv.GetComponent<UILabel>().text = edata.equip_cur_inten_lv;
		// 进度
		_Equip_IntenProBar.GetComponent<UIProgressBar>().value = edata.equip_inten_scale;
		_Equip_ItemID = edata.equip_itemID;
		_Equip_GuID = edata.equip_guid;

		_Equip_Quality = edata.equip_quility;
		// Qualities of 4 and above get the star trail effect under the icon, and the scroll logic
		// below toggles that effect by its clone name.
		if (_Equip_Quality >= 4)
		{
			//添加特效
			DataManager ndata = GameObject.Find("_SceneManager").GetComponent<DataManager>();
			ndata.PlayEffect(_Equip_Icon.transform,"FX_Equip_Star_QTrailandmove", Vector3.zero, Vector3.one);
		}
	}

	public void SetListItemOrder(int value)
	{
		m_listOrder = value;
	}
	private float viewLastYPos;
	private float viewCurYPos;
	private void SetEquipListItemPos()
	{
		// viewCurYPos starts at 0, so while the list stays at y 0 nothing happens and rows keep
		// whatever alpha and scale they had.
		viewLastYPos = viewCurYPos;
		viewCurYPos = this.transform.parent.parent.localPosition.y;
		if (viewLastYPos != viewCurYPos)
		{
			// First visible row: with the scroll parent at y 267, (267+33)/100 rounds to 3, so
			// rows 3 to 7 count as on screen.
			float _temp = Mathf.Round((viewCurYPos+33)/100);
			if ((m_listOrder)<(_temp+5)&&(m_listOrder)>=_temp)
			{
				// The exact 0.5 checks only match rows that the else branch dimmed, so a row
				// already fading back in is not restarted each frame the list moves.
				if (this.GetComponent<UISprite>().alpha == 0.5f)
				{
					TweenAlpha tweenAlpha = this.gameObject.GetComponent<TweenAlpha>();
					tweenAlpha.from = 0.5f;
					tweenAlpha.to = 1f;
					tweenAlpha.duration = 0.7f;
					tweenAlpha.enabled = true;
					tweenAlpha.ResetToBeginning();
					tweenAlpha.PlayForward();
					
					if(_Equip_Icon.FindChild("FX_Equip_Star_QTrailandmove(Clone)") != null)
					{
						_Equip_Icon.FindChild("FX_Equip_Star_QTrailandmove(Clone)").gameObject.SetActive(true);
					}
				}
				if (this.transform.localScale.x == 0.5f)
				{
					TweenScale tweenScale = this.gameObject.GetComponent<TweenScale>();
					tweenScale.from = new Vector3(0.5f,0.5f,1f);
					tweenScale.to = new Vector3(1f,1f,1f);
					tweenScale.duration = 0.7f;
					tweenScale.enabled = true;
					tweenScale.ResetToBeginning();
					tweenScale.PlayForward();
				}
			}
			else
			{
				this.GetComponent<UISprite>().alpha = 0.5f;
				this.transform.localScale = new Vector3(0.5f,0.5f,1f);
				
				if(_Equip_Icon.FindChild("FX_Equip_Star_QTrailandmove(Clone)") != null)
				{
					_Equip_Icon.FindChild("FX_Equip_Star_QTrailandmove(Clone)").gameObject.SetActive(false);
				}
			}
		}
	}
	// Update is called once per frame
	void Update () 
	{
		SetEquipListItemPos();
	}

	void OnDestroy()
	{
	}
}

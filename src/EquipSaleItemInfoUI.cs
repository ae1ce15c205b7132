/*
 * Drives one row of the equipment sale list. SetData shows the icon, name, description, level and
 * sale price, remembers them for the read-only properties, and adds the star effect for quality 4
 * or above. SetListItemOrder supplies the row index; Update then dims and shrinks the row while it
 * is off screen and tweens it back when it scrolls into view. On destruction it asks DataManager
 * to remove effects with the star trail name.
 */
using UnityEngine;

public class EquipSaleItemInfoUI : UIRootControl
{
	public Transform _EquipIcon; //装备图标
	public Transform _EquipSelectFlag;// 标志
	public Transform _EquipDesc;// 装备描述
	public Transform _EquipIntenftyLv;// 装备强化等级
	public Transform _EquipName;// 装备名字
	public Transform _EquipPayPrice;// 可得的价格
	public Transform _EquipCurDress;// 当前装备标记

	private uint _Equip_ItemID;
	private ulong _Equip_ItemGuid;
	private uint _Equip_Sale_Price;
	private string _Equip_Atlas_Name;
	private string _Equip_Sprite_Name;
	private uint _Equip_Inten_Lv;
	private byte  _Equip_Quality;
	private int m_listOrder;

	// Use this for initialization
	void Start () 
	{
	
	}

	public uint EquipIteamID
	{
		get { return _Equip_ItemID; }
	}
	public uint EquipSalePrice
	{
		get { return _Equip_Sale_Price; }
	}
	public string EquipAtlasName
	{
		get { return _Equip_Atlas_Name; }
	}
	public string EquipSpriteName
	{
		get { return _Equip_Sprite_Name; }
	}
	public uint EquipIntenLv
	{
		get { return _Equip_Inten_Lv; }
	}
	public ulong EquipItemGuid
	{
		get { return _Equip_ItemGuid; }
		set { _Equip_ItemGuid = value; }
	}
	// 装备设置数据
	public void SetData(Equip_Sale_Data edata) 
	{
		// The current-equipment marker is hidden in both branches; only the select flag depends on
		// whether the item is worn, and it is shown for items that are not.
		if (edata.equip_cur_dress)
		{
			this._EquipCurDress.gameObject.SetActive(false);
			this._EquipSelectFlag.gameObject.SetActive(false);
		}
		else
		{
			this._EquipCurDress.gameObject.SetActive(false);
			this._EquipSelectFlag.gameObject.SetActive(true);
		}
		// 图标
		_EquipIcon.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas(edata.equip_icon_atlas);
		_EquipIcon.GetComponent<UISprite>().spriteName = edata.equip_icon_name;
		// 名字
		_EquipName.GetComponent<UILabel>().text = edata.equip_name;
		// 描述
		_EquipDesc.GetComponent<UILabel>().text = edata.equip_desc;
		// 强化等级
		_EquipIntenftyLv.GetComponent<UILabel>().text = edata.equip_cur_inten_lv;
		// 可得价格
		_EquipPayPrice.GetComponent<UILabel>().text = edata.equip_sale_price.ToString();
		
		_Equip_ItemID = edata.equip_itemID;
		_Equip_ItemGuid = edata.equip_itemGuiD;
		_Equip_Sale_Price = edata.equip_sale_price;
		_Equip_Atlas_Name = edata.equip_icon_atlas;
		_Equip_Sprite_Name = edata.equip_icon_name;
		// The level is parsed back from the display text, so that text must hold only digits: "12"
		// gives 12, while text with a prefix such as "Lv12" makes Convert throw FormatException.
		_Equip_Inten_Lv = System.Convert.ToUInt32(edata.equip_cur_inten_lv);
		_Equip_Quality = edata.equip_quility;
		if (_Equip_Quality >= 4)
		{
			//添加特效
			DataManager ndata = GameObject.Find("_SceneManager").GetComponent<DataManager>();
			ndata.PlayEffect(_EquipIcon.transform, "FX_Equip_Star_QTrailandmove", Vector3.zero, Vector3.one);
		}
	}

	public void SetListItemOrder(int value)
	{
		m_listOrder = value;
	}
	private float viewLastYPos;
	private float viewCurYPos;
	private void SetEquipSaleListItemPos()
	{
		viewLastYPos = viewCurYPos;
		// Same visibility window as the item list: a grandparent y of 167 gives round(200/100) =
		// 2, so rows 2 to 6 show at full size and the others are set to half alpha and half scale.
		viewCurYPos = this.transform.parent.parent.localPosition.y;
		if (viewLastYPos != viewCurYPos)
		{
			float _temp = Mathf.Round((viewCurYPos+33)/100);
			if ((m_listOrder)<(_temp+5)&&(m_listOrder)>=_temp)
			{
				// The tweens restart only from the exact half values set below, so a row already
				// fading back in is not reset each frame the list moves.
				if (this.GetComponent<UISprite>().alpha == 0.5f)
				{
					TweenAlpha tweenAlpha = this.gameObject.GetComponent<TweenAlpha>();
					tweenAlpha.from = 0.5f;
					tweenAlpha.to = 1f;
					tweenAlpha.duration = 0.7f;
					tweenAlpha.enabled = true;
					tweenAlpha.ResetToBeginning();
					tweenAlpha.PlayForward();
					
					if(_EquipIcon.FindChild("FX_Equip_Star_QTrailandmove(Clone)") != null)
					{
						_EquipIcon.FindChild("FX_Equip_Star_QTrailandmove(Clone)").gameObject.SetActive(true);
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
				
				if(_EquipIcon.FindChild("FX_Equip_Star_QTrailandmove(Clone)") != null)
				{
					_EquipIcon.FindChild("FX_Equip_Star_QTrailandmove(Clone)").gameObject.SetActive(false);
				}
			}
		}
	}
	// Update is called once per frame
	void Update () 
	{
		SetEquipSaleListItemPos();
	}
	void OnDestroy()
	{
		GameObject.Find("_SceneManager").GetComponent<DataManager>().DestroyEffectsByName("FX_Equip_Star_QTrailandmove");
	}
}

/*
 * Hosts the activity centre page: ten tab items in a scrolling grid, each paired with the activity
 * panel at the same index. Show hides other pages, hooks Hide to the page manager's hide event and
 * selects the tab given as its int parameter. ChangeSelected highlights that tab, shows its panel
 * and starts the panel's InitActivityData coroutine. ButtonClick maps tab clicks to indices, with
 * group-level checks on some tabs; Hide unhooks the event, unloads the atlases these pages use and
 * destroys the page, and the shared bFinishShowedUi flag is true between Show and Hide.
 */
using UnityEngine;

public class DailyActivityUI : UIRootControl 
{
	private DailyActivityManager dailyActivtyManagerIns;

	// Item;
	private UIGrid listGrid;
	private Transform[] itemTransformList;		//首页 10 个item
	private Transform[] activityTransformList;	//活动中心 10 个活动

	/// <summary>
	/// -1 means nothing is selected yet, so the first selection always applies.
	/// </summary>
	private int curSelectIndex = -1;

	void Awake()
	{
		dailyActivtyManagerIns = DailyActivityManager.GetInstance();

		listGrid = transform.Find("ActivityItemList/Grid").GetComponent<UIGrid>();

		itemTransformList = new Transform[10];
		for (int i = 0; i < 10; i++)
		{
			itemTransformList[i] = transform.Find("ActivityItemList/Grid/Item_" + i);
		}

		activityTransformList = new Transform[10];
		for (int i = 0; i < 10; i++)
		{
			activityTransformList[i] = transform.Find("ActivityList/Activity_" + i);
		}

		// 每日对战不做第二阶段，隐藏Item_8,9
		itemTransformList[8].gameObject.SetActive(false);
		itemTransformList[9].gameObject.SetActive(false);

		// 活动中心标题
		transform.Find("Header/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22000);
	}
	// Use this for initialization
	void Start () 
	{
		// Sizes each tab's text sprite to the dimensions of its sprite in the atlas; items whose
		// text sprite has no atlas keep their current size.
		for (int i = 0; i < itemTransformList.Length; i++)
		{
			UISprite textSprite = itemTransformList[i].FindChild("Item_Text").GetComponent<UISprite>();
			if(textSprite.atlas == null)
			{
				continue;
			}
				textSprite.width = textSprite.atlas.GetSprite(textSprite.spriteName).width;
				textSprite.height = textSprite.atlas.GetSprite(textSprite.spriteName).height; 
		}
	}

	public void Show(object param = null)
	{
		UIPageManager.GetInstance().HideUiPages();
		// Subscribed here and unsubscribed in Hide, so the destroyed page does not stay on the
		// event.
		UIPageManager.GetInstance().OnUIPageHide += Hide;

		gameObject.SetActive(true);

		// param must be a boxed int holding the index of the tab to open.
		ChangeSelected((int)param);
		
		// 重置位置
		transform.Find("ActivityItemList").GetComponent<UIScrollView>().ResetPosition();
		dailyActivtyManagerIns.bFinishShowedUi = true;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		UIPageManager.GetInstance().OnUIPageHide -= Hide;

		//Unload UIAtlas;
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("DailyActivityUIBaseAtlas");				//32k
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("DailyActivityUIAtlas01");				//128k
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("DailyActivityUIAtlas02");				//128k
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("DailyActivityUIBGAtlas");				//2M

		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("BlackMarketUIAtlas");					//8M
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("NaFengUIAtlas");							//2M
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("HonorShopUIAtlas");						//1M
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("TempleUIAtlas");							//3M

		// Cleared before Destroy so the shared manager no longer reports the page as shown.
		dailyActivtyManagerIns.bFinishShowedUi = false;
		Destroy(gameObject);
	}

	
	private void ChangeSelected(int selectedIndex)
	{
		// Selecting the tab that is already selected does nothing, so its panel is not initialised
		// a second time.
		if(selectedIndex != curSelectIndex)
		{
			for (int i = 0; i < itemTransformList.Length; i++)
			{
				if(i == selectedIndex)
				{
					itemTransformList[i].GetComponent<UISprite>().spriteName = "itemBg_02";

					activityTransformList[i].gameObject.SetActive(true);
				}
				else
				{
					itemTransformList[i].GetComponent<UISprite>().spriteName = "itemBg_01";

					activityTransformList[i].gameObject.SetActive(false);
				}
			}

			GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();

			// Tab indices do not follow the panel class numbers: 1 uses DailyActivity03, 2 uses
			// DailyActivity02, 4 uses DailyActivity06, 5 uses DailyActivity07 and 6 uses
			// DailyActivity05; indices 8 and 9 start nothing.
			switch(selectedIndex)
			{
			case 0:
				StartCoroutine(activityTransformList[0].GetComponent<DailyActivity01>().InitActivityData());
				break;
			case 1:
				StartCoroutine(activityTransformList[1].GetComponent<DailyActivity03>().InitActivityData());
				break;
			case 2:
				StartCoroutine(activityTransformList[2].GetComponent<DailyActivity02>().InitActivityData());
				break;
			case 3:
				StartCoroutine(activityTransformList[3].GetComponent<DailyActivity04>().InitActivityData());
				break;
			case 4:
				StartCoroutine(activityTransformList[4].GetComponent<DailyActivity06>().InitActivityData());
				break;
			case 5:
				StartCoroutine(activityTransformList[5].GetComponent<DailyActivity07>().InitActivityData());
				break;
			case 6:
				StartCoroutine(activityTransformList[6].GetComponent<DailyActivity05>().InitActivityData());
				break;
			case 7:
				StartCoroutine(activityTransformList[7].GetComponent<DailyActivity08>().InitActivityData());
				break;
			default:
				break;
			}

			curSelectIndex = selectedIndex;
		}
	}



	/// <summary>
	/// 按钮的点击回调
	/// </summary>
	public override void ButtonClick(string btnName, GameObject gameobjcet)
	{
		// Every click plays the button sound, including clicks that a level check then refuses.
		UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);

		switch (btnName)
		{
		case "Item_0":
			ChangeSelected(0);
			break;
		case "Item_1":
			ChangeSelected(1);
			break;
		case "Item_2":
			// Level gates: tab 2 needs group level 18, tab 4 needs 20, and tabs 5 and 7 need 25;
			// below that a notice is shown by error id and the selection stays unchanged. At level
			// 19, for example, tab 2 opens but tab 4 does not.
			if(RoleManager.getInstance().GetGroupLv() < 18)
			{
				UnityHelp.ShowNoteUIByErrorID(this, 128);
			}
			else
			{
				ChangeSelected(2);
			}			
			break;
		case "Item_3":
			ChangeSelected(3);
			break;
		case "Item_4":
			if(RoleManager.getInstance().GetGroupLv() < 20)
			{
				UnityHelp.ShowNoteUIByErrorID(this, 18031);
			}
			else
			{
				ChangeSelected(4);
			}			
			break;
		case "Item_5":
			if(RoleManager.getInstance().GetGroupLv() < 25)
			{
				UnityHelp.ShowNoteUIByErrorID(this, 2072);
			}
			else
			{
				ChangeSelected(5);
			}	
			break;
		case "Item_6":
			ChangeSelected(6);
			break;
		case "Item_7":
			if(RoleManager.getInstance().GetGroupLv() < 25)
			{
				UnityHelp.ShowNoteUIByErrorID(this, 2220);
			}
			else
			{
				ChangeSelected(7);
			}				
			break;
		case "Item_8":
			ChangeSelected(8);
			break;
		case "Item_9":
			ChangeSelected(9);
			break;
		}
	}
}

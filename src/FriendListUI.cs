/*
 * A friend-list screen that redraws a grid of rows in one of three modes: own friends, recommended
 * or searched players, or an invite panel. Show hides the other pages, subscribes Hide to the page
 * manager's hide event and opens a block layer. It then starts a coroutine that loads any missing
 * UI bundles and requests the friend list. Button clicks send requests through the FriendManager
 * singleton and open the block layer. Update polls that manager's reply flags each frame, clears
 * each one and either rebuilds the grid, redraws the last clicked row or changes scene, closing
 * the block layer in most cases.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListUI : UIRootControl {

	/// <summary>
	/// Fetched in Init. ChallengeFriend writes the player's level and exp into it before sending a
	/// challenge, so Init must have run first; Show ensures this.
	/// </summary>
	private PVPManager	PVPMgrIns = null;

	public	GameObject	BtnMyFriend;					// 我的好友
	public	GameObject	BtnAddFriend;					// 添加好友
	public	GameObject	BtnInviteFriend;				// 邀请好友
	public	Transform	BtnRecommend;					// 推荐
	public	Transform	BtnSearch;						// 搜索
	public	UILabel		LbUpperLimite;					// 好友上限数
	public	UILabel		LbInvieteNumber;				// 邀请的数量
	public	UIGrid		GridList;						// 列表

	public	GameObject	TextSearch;						// 搜索文本
	public	UILabel		LbTitle;						// 標題名稱

	/// <summary>
	/// 1 means own friends, 2 means recommended or search results and 3 means the invite panel, as
	/// set by AddGridListItem. Row clicks and ReSetFriendListItemInfo branch on it, and its initial
	/// 0 makes row buttons do nothing.
	/// </summary>
	private	int			ListType;						// 显示列表的类型
	private	Transform[]	FriendArray;					// 显示列表
	/// <summary>
	/// Lets Init fetch the manager and the placeholder text once, however many times Show runs.
	/// </summary>
	private	bool		bInit = false;
	/// <summary>
	/// Placeholder put into the search box. SearchFriend compares the box text against it to tell
	/// whether a name was typed.
	/// </summary>
	private	string		strDefaultSearchText = string.Empty;
	/// <summary>
	/// The row last passed to the two-argument ButtonClick. ReSetFriendListItemInfo redraws this
	/// row, so an add or encourage reply is applied to whichever row was clicked last.
	/// </summary>
	private GameObject	selectedListItem;

	private void	Init()
	{
		if(bInit)
			return;

		PVPMgrIns = PVPManager.GetInstance();
		strDefaultSearchText = UnityHelp.GetTipsStringById(10019);
		bInit = true;
	}

	// Update is called once per frame
	void	Update ()
	{
		// Each block below clears its flag before acting, so one server reply is handled exactly
		// once. A friend-list reply rebuilds the grid in mode 1.
		if(FriendManager.GetInstance().getFriendList)
		{
			FriendManager.GetInstance().getFriendList = false;
			AddGridListItem(1);
		}

		if(FriendManager.GetInstance().getRecommendFriendList)
		{
			FriendManager.GetInstance().getRecommendFriendList = false;
			AddGridListItem(2);
		}

		// 请求添加玩家为好友的操作成功
		if(FriendManager.GetInstance().getRequestAddFriend)
		{
			FriendManager.GetInstance().getRequestAddFriend = false;
			// After the note, only the clicked row is redrawn so its button reflects the new
			// applied state.
			UnityHelp.ShowNoteUIByErrorID(this, 10020, null, transform, 2f, true, false);
			ReSetFriendListItemInfo(FriendManager.GetInstance().dealFriendId);
		}

		// 请求删除好友的操作成功
		if(FriendManager.GetInstance().getRequestDelFriend)
		{
			FriendManager.GetInstance().getRequestDelFriend = false;
			// A deletion rebuilds the whole mode 1 grid from AllFriendInfo instead of patching one
			// row.
			AddGridListItem(1);
			// The add-request flag is cleared here too, so it is not handled on a later frame.
			FriendManager.GetInstance().getRequestAddFriend = false;
			UnityHelp.ShowNoteUIByErrorID(this, 10021, null, transform, 2f, true, false);
		}

		// 请求发消息给好友的操作成功
		if(FriendManager.GetInstance().getSendMessageToFriend)
		{
			FriendManager.GetInstance().getSendMessageToFriend = false;
			UnityHelp.ShowNoteUIByErrorID(this, 10022, null, transform, 2f, true, false);
			GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
		}

		// 请求挑战好友
		if(FriendManager.GetInstance().getRequestChallengeFriend)
		{
			FriendManager.GetInstance().getRequestChallengeFriend = false;
			// Passing FriendList_UI stores it in StandardDataScript.AutoToShowUI before the scene
			// is replaced.
			EnterPVEScene(MainSceneUI.FriendList_UI);
		}

		// 鼓励好友
		if(FriendManager.GetInstance().getEncourageFriend)
		{
			FriendManager.GetInstance().getEncourageFriend = false;
			ReSetFriendListItemInfo(FriendManager.GetInstance().dealFriendId);
			GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
		}

		// This flag only closes the block layer. Show clears it before opening its own block
		// layer, so a flag left from earlier cannot close the new one.
		if(FriendManager.GetInstance().isReceivedMsg)
		{
			FriendManager.GetInstance().isReceivedMsg = false;
			GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
		}
	}

	public	void	Show(object param = null)
	{
		UIPageManager.GetInstance().HideUiPages();
		// The -= in Hide removes this handler because delegates with the same target and method
		// compare equal.
		UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(this.Hide);

		// Clearing this stops a stale reply from building the grid before LoadPrefabRes has loaded
		// the row prefabs and sent a fresh request.
		FriendManager.GetInstance().getFriendList = false;
		FriendManager.GetInstance().isReceivedMsg = false;
		gameObject.SetActive(true);

		Init();
		// Stays up until AddGridListItem closes it after the friend-list reply arrives.
		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(136), 1f);
		// The coroutine runs over later frames, while ResetLabel below runs at once.
		StartCoroutine(LoadPrefabRes());
		ResetLabel();
	}

	/**
	* 重设UI中的所有说明文字
	***/
	private	void	ResetLabel()
	{
		// Each label is a child named "Label" of its button and gets its text from the tips table.
		BtnMyFriend.transform.FindChild("Label").GetComponent<UILabel>().text		= UnityHelp.GetTipsStringById(14040);
		BtnAddFriend.transform.FindChild("Label").GetComponent<UILabel>().text		= UnityHelp.GetTipsStringById(14041);
		BtnRecommend.transform.FindChild("Label").GetComponent<UILabel>().text		= UnityHelp.GetTipsStringById(14037);
		BtnSearch.transform.FindChild("Label").GetComponent<UILabel>().text			= UnityHelp.GetTipsStringById(14039);

		transform.FindChild("FriendUpperLimit/Title/Lb_Title").GetComponent<UILabel>().text	=  UnityHelp.GetTipsStringById(14036);

		// 标题
		LbTitle.text													= UnityHelp.GetTipsStringById(14040);
	}

	/**
	* 關閉
	*/
	public	void	Hide()
	{
		// Unsubscribed first so that destroying this object leaves no handler on the page
		// manager's event.
		UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(this.Hide);

		// 删除GridItem
		DestroyGridItem();
		
		this.gameObject.SetActive(false);
		// SetActive(false) stops Update and coroutines at once, and Destroy removes the object at
		// the end of the frame.
		Destroy(this.gameObject);
	}

	/**
	* 載入資源
	*/
	private	IEnumerator	LoadPrefabRes()
	{
		// Each bundle is loaded only when it is not already cached. Each yield waits for its load
		// to finish, so the four loads run one after another.
		if(!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
		}

		if(!AssetsManager.GetInstance().IsExistUIObjectAsset("FriendListItem"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("FriendListItem", "sceneUI/MainUI/FriendListItem.unity3d"));
		}

		if(!AssetsManager.GetInstance().IsExistUIObjectAsset("FriendMessageBox"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("FriendMessageBox", "sceneUI/MainUI/FriendMessageBox.unity3d"));
		}

		if(!AssetsManager.GetInstance().IsExistUIObjectAsset("FriendDetailInfoBox"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("FriendDetailInfoBox", "sceneUI/MainUI/FriendDetailInfoBox.unity3d"));
		}
		// Sent only after every prefab check, so the grid that Update builds from the reply can
		// find its prefabs.
		FriendManager.GetInstance().SendRequestFriendListPack();
	}

	/// <summary>
	/// Handles the tab and search buttons, which pass no row object.
	/// </summary>
	public	override	void	ButtonClick(string btnName)
	{
		switch(btnName)
		{
			// 按我的好友按钮
			case "Btn_MyFriends":

				// 有时上一步的操作没有执行完长
				Transform tempMyFriend = transform.FindChild("NoteUI(Clone)");
				// Removes a note popup left by the previous action before starting a new request.
				if(null != tempMyFriend)
				{
					Destroy(tempMyFriend.gameObject);
				}

				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(136), 1f);
				FriendManager.GetInstance().SendRequestFriendListPack();
				break;
			// 按添加好友按钮
			case "Btn_AddFriends":

				// 有时上一步的操作没有执行完长
				Transform tempAddFriend = transform.FindChild("NoteUI(Clone)");
				if(null != tempAddFriend)
				{
					Destroy(tempAddFriend.gameObject);
				}

				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(136), 1f);
				// An empty string requests recommendations, and SearchFriend passes a typed name
				// to the same method. Either reply sets the recommend flag, which Update turns
				// into mode 2.
				FriendManager.GetInstance().SendRequestRecommendListPack(string.Empty);
				break;
			// 按邀请好友按钮
			case "Btn_InviteFriends":
				// Mode 3 is built locally with no server request.
				AddGridListItem(3);
				break;
			// 按推荐好友按钮
			case "Btn_Recommend":
				MoreRecommend();
				break;
			// 按搜索好友按钮
			case "Btn_Search":
				SearchFriend();
				break;
			default:
				break;
		}
	}

	public	override	void	ButtonClick(string btnName, GameObject gameObject)
	{
		// Stored before the switch so that a later reply can redraw this row.
		selectedListItem = gameObject;

		switch(btnName)
		{
			// 按好友列表item中的操作按钮
			case "Normal_Btn":
				// The row button means encourage in mode 1 and add in mode 2. In mode 3 it does
				// nothing.
				if(1 == ListType)
				{
					EncourageFriend(gameObject.GetComponent<CommonListItemUI>().friendInfo.ID);
				}
				else if(2 == ListType)
				{
					AddFriend(gameObject.GetComponent<CommonListItemUI>().friendInfo.ID);
				}
				break;
			// 按好友列表item
			case "CommonListItemUI(Clone)":
				// Rows are recognised by their clone name. Only own friends open the detail box.
				if(1 == ListType)
				{
					ShowFriendDetailInfoBox(gameObject.GetComponent<CommonListItemUI>().friendInfo.ID);
				}
				break;
			default:
				break;
		}
	}

	/**
	* 增加一个GridItem
	*/
	public	void	AddGridListItem(int i_ListType)
	{
		// Set first so that row clicks match the displayed mode even when the list turns out
		// empty.
		ListType				= i_ListType;
		DestroyGridItem();
		GameObject tpA			= AssetsManager.GetInstance().GetUIObject("FriendListItem");
		GameObject tpB			= AssetsManager.GetInstance().GetUIObject("CommonListItemUI");
		switch(ListType)
		{
			case 1:
				// Copies the tab label set by ResetLabel into the title.
				LbTitle.text							= BtnMyFriend.transform.FindChild("Label").GetComponent<UILabel>().text;
				// 我的好友
				if(null != tpB && 0 < FriendManager.GetInstance().AllFriendInfo.Count)
				{
					FriendArray					= new Transform[FriendManager.GetInstance().AllFriendInfo.Count];
					List<FRIEND_INFO> tpObjectList	= FriendManager.GetInstance().AllFriendInfo;
					// Each entry is looked up again by ID to read Received, while the row itself
					// is drawn from the list entry's base info.
					foreach(FRIEND_INFO ii_FriendInfo in tpObjectList)
					{
						FRIEND_INFO tp_FriendInfo = FriendManager.GetInstance().GetFriendInfoById(ii_FriendInfo.friendBaseInfo.ID);

						// 一个Item中的客制化数据
						CommonListItemUI.Custom_Pattern friendItemPattern = new CommonListItemUI.Custom_Pattern();
						// Each row is parented to the grid with its position and scale reset, so
						// the grid's repositioning controls the layout.
						Transform tp_Item					= (Instantiate(tpB.transform) as Transform);
						tp_Item.parent						= GridList.transform;
						tp_Item.localPosition				= Vector3.zero;
						tp_Item.localScale					= Vector3.one;
						// Received 0 gives an encourage button and 1 gives the encourage-delete
						// type. Any other value keeps the pattern's defaults.
						if(tp_FriendInfo.friendBaseInfo.Received == 0 )
						{
							friendItemPattern.button_type	= CommonListItemUI.eBUTTON_TYPE.eBTN_ENCOURAGE;
							friendItemPattern.button_text	= UnityHelp.GetTipsStringById( 14043 );
						}
						else if(tp_FriendInfo.friendBaseInfo.Received == 1 )
						{
							friendItemPattern.button_type	= CommonListItemUI.eBUTTON_TYPE.eBTN_ENCOURAGE_DEL;
							friendItemPattern.button_text	= UnityHelp.GetTipsStringById( 14044 );
						}
						tp_Item.GetComponent<CommonListItemUI>().ShowFriend( ii_FriendInfo.friendBaseInfo, friendItemPattern , this);
					}

					// 好友列表滚动到头部
					transform.FindChild("Windows_Bg/ScrollBar").GetComponent<UIScrollBar>().value	= 0f;
					// The grid is arranged once, after every row has been added, and the scroll
					// bar is returned to the top.
					GridList.gameObject.GetComponent<UIGrid>().repositionNow	                = true;
				}
				else
				{
					// Shown for 4 seconds when the prefab is missing or there are no friends. The
					// controls below are set either way.
					UnityHelp.ShowNoteUIByErrorID(this, 10012, null, transform, 4f, true, false);
				}

				// 设置控件
				BtnMyFriend.gameObject.GetComponent<BoxCollider>().enabled	= false;
				// The tab for the current mode loses its collider so it can't be pressed again,
				// while the other tabs stay clickable.
				BtnAddFriend.gameObject.GetComponent<BoxCollider>().enabled	= true;
				BtnInviteFriend.gameObject.GetComponent<BoxCollider>().enabled	= true;
				transform.FindChild("FriendUpperLimit").gameObject.SetActive(true);
				transform.FindChild("InviteNumber").gameObject.SetActive(false);
				BtnRecommend.gameObject.SetActive(false);
				BtnSearch.gameObject.SetActive(false);
				TextSearch.gameObject.SetActive(false);
				// Shows count over limit, for example 12 friends and a table limit of 30 show
				// "12/30". The limit comes from the team table row for the current group level,
				// the same limit AddFriend checks.
				LbUpperLimite.text														= FriendManager.GetInstance().AllFriendInfo.Count.ToString() + "/"
																						+ StandardDataScript.GetInstance().GetTeamLvUpFormId((int)RoleManager.getInstance().GetGroupLv()).friends_toplimit.ToString();
				break;

			case 2:
				LbTitle.text							= BtnAddFriend.transform.FindChild("Label").GetComponent<UILabel>().text;
				// 推荐好友
				if(null != tpA && 0 < FriendManager.GetInstance().AllRecommendFriendInfo.Count)
				{
					FriendArray						= new Transform[FriendManager.GetInstance().AllRecommendFriendInfo.Count];
					List<FRIEND_BASE_INFO> tpObjectList	= FriendManager.GetInstance().AllRecommendFriendInfo;
					foreach(FRIEND_BASE_INFO ii_FriendInfo in tpObjectList)
					{
						// 一个Item中的客制化数据
						CommonListItemUI.Custom_Pattern friendItemPattern = new CommonListItemUI.Custom_Pattern();
						Transform tp_Item					= (Instantiate(tpB.transform) as Transform);
						tp_Item.parent						= GridList.transform;
						tp_Item.localPosition				= Vector3.zero;
						tp_Item.localScale					= Vector3.one;
						// Players already applied to get a disabled button, and all others get a
						// normal add button.
						if(ii_FriendInfo.Applied)
						{
							friendItemPattern.button_type	= CommonListItemUI.eBUTTON_TYPE.eBTN_DISABLE;
							friendItemPattern.button_text	= UnityHelp.GetTipsStringById(14045);
						}
						else
						{
							friendItemPattern.button_type	= CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL;
							friendItemPattern.button_text	= UnityHelp.GetTipsStringById(14042);
						}
						tp_Item.GetComponent<CommonListItemUI>().ShowFriend( ii_FriendInfo, friendItemPattern, this);
					}

					// 好友列表滚动到头部
					transform.FindChild("Windows_Bg/ScrollBar").GetComponent<UIScrollBar>().value	= 0f;
					GridList.gameObject.GetComponent<UIGrid>().repositionNow	                = true;
				}
				else
				{
					UnityHelp.ShowNoteUIByErrorID(this, 10013, null, transform, 4f, true, false);
				}

				// 设置控件
				BtnMyFriend.gameObject.GetComponent<BoxCollider>().enabled	= true;
				BtnAddFriend.gameObject.GetComponent<BoxCollider>().enabled	= false;
				BtnInviteFriend.gameObject.GetComponent<BoxCollider>().enabled	= true;
				transform.FindChild("FriendUpperLimit").gameObject.SetActive(false);
				transform.FindChild("InviteNumber").gameObject.SetActive(false);
				BtnRecommend.gameObject.SetActive(true);
				BtnSearch.gameObject.SetActive(true);
				// The search box is reset to the placeholder each time mode 2 is built, including
				// after a search reply.
				TextSearch.gameObject.SetActive(true);
				// 设置搜索文本
				TextSearch.transform.FindChild("Lb_Search").GetComponent<UILabel>().text = strDefaultSearchText;
				break;

			case 3:
				// Mode 3 only toggles controls and shows the invite counter. No rows are created
				// and the title is unchanged.
				BtnMyFriend.gameObject.GetComponent<BoxCollider>().enabled	= true;
				BtnAddFriend.gameObject.GetComponent<BoxCollider>().enabled	= true;
				BtnInviteFriend.gameObject.GetComponent<BoxCollider>().enabled	= false;
				transform.FindChild("FriendUpperLimit").gameObject.SetActive(false);
				transform.FindChild("InviteNumber").gameObject.SetActive(true);
				BtnRecommend.gameObject.SetActive(false);
				BtnSearch.gameObject.SetActive(false);
				TextSearch.gameObject.SetActive(false);
				break;
			
			default:
				break;
		}
		// Runs for every mode and ends the waiting state opened when the request was sent.
		GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
	}

	/**
	* 删除GridItem
	*/
	private	void	DestroyGridItem()
	{
		// Destroy is deferred to the end of the frame, so childCount does not shrink during the
		// loop and every child is visited. DetachChildren then unparents them at once, so new rows
		// and the next reposition ignore the dying ones.
		for(int i = 0 ; i < GridList.transform.childCount ; i++)
		{
			Destroy(GridList.transform.GetChild(i).gameObject);
		}
		GridList.transform.DetachChildren();
	}

	/**
	* 点击更多推荐
	*/
	public	void	MoreRecommend()
	{
		// Sends the same request as the add-friends tab, but with an empty block-layer text.
		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f);
		FriendManager.GetInstance().SendRequestRecommendListPack( string.Empty );

		Debug.Log("请求更多推荐好友");
	}

	/**
	* 点击搜索按钮
	*/
	public	void	SearchFriend()
	{
		string tpName	= TextSearch.transform.FindChild("Lb_Search").GetComponent<UILabel>().text;

		// An unchanged placeholder means no name was typed, so a note is shown and no request is
		// sent.
		if( tpName == strDefaultSearchText)
		{
			UnityHelp.ShowNoteUIByErrorID(this, 10019, null, transform, 2f, true, false);
			return;
		}

		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f);
		FriendManager.GetInstance().SendRequestRecommendListPack( tpName );

		Debug.Log("请求搜索好友:" + tpName);
	}

	/**
	* 点击添加的操作
	*/
	public	void	AddFriend( ulong friendId )
	{
		// For example, with 30 friends and a limit of 30, 30 >= 30 blocks the request and shows
		// tip 27.
		if( FriendManager.GetInstance().AllFriendInfo.Count >= StandardDataScript.GetInstance().GetTeamLvUpFormId((int)RoleManager.getInstance().GetGroupLv()).friends_toplimit )
		{
			UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(27), null, 2f, true, false);
			return;
		}

		Debug.Log("请求添加ID = " + friendId + "的玩家为好友的操作");
		GameObject tpObj		= AssetsManager.GetInstance().GetUIObject("FriendMessageBox");
		if(null == tpObj)
		{
			Debug.Log("加载FriendMessageBox 失败");
			return;
		}
		Transform tpTransform	= (Instantiate(tpObj.transform) as Transform);
		// Parented to the UI root rather than this panel, so destroying this panel does not remove
		// the box.
		tpTransform.parent		= NGUITools.GetRoot(gameObject).transform;
		tpTransform.localPosition = new Vector3(-0f, 0f, 0f);
		tpTransform.localScale          = new Vector3(1f, 1f, 1f);
		// Opens the box in add-friend-request mode for the given ID.
		tpTransform.GetComponent<FriendMessageBoxUI>().Show(friendId, FriendMessageBoxUI.FRIEND_MESSAGE_TYPE.ADD_FRIEND_REQUEST);
	}

	/**
	* 点击鼓励的操作
	*/
	public	void	EncourageFriend( ulong friendId )
	{
		Debug.Log("鼓励ID = " + friendId + "好友的操作");

		// The reply sets the encourage flag, and Update then redraws the selected row and closes
		// this block layer.
		FriendManager.GetInstance().SendEncourageFriendPack( friendId );
		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f);
	}	
	
	/**
	* 点击查看好友数据的操作
	*/
	public	void	ShowFriendDetailInfoBox( ulong friendId )
	{
		Debug.Log("查看ID = " + friendId + "好友信息的操作");
		GameObject tpObj		= AssetsManager.GetInstance().GetUIObject("FriendDetailInfoBox");

		if(null == tpObj)
		{
			Debug.Log("加载FriendMessageBox 失败");
			return;
		}
		Transform tpTransform	= (Instantiate(tpObj.transform) as Transform);
		tpTransform.parent		= NGUITools.GetRoot(gameObject).transform;
		// Unlike the message box, the detail box is placed offset from the root's origin.
		tpTransform.localPosition = new Vector3(-60f, 10f, 0f);
		tpTransform.localScale          = new Vector3(1f, 1f, 1f);
		tpTransform.GetComponent<FriendDetailInfoBoxUI>().Show(friendId);
	}

	/**
	* 点击删除的操作
	*/
	public	void	DelFriend( ulong friendId )
	{
		Debug.Log("删除ID = " + friendId + "好友的操作");
		// Open blocklayer
		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f);
		// The reply sets the delete flag, which rebuilds the mode 1 grid and shows a note.
		FriendManager.GetInstance().SendRequestDeleteFriendPack(friendId);
	}

	/**
	* 点击发送消息的操作
	*/
	public	void	ShowFriendMessageBox( ulong friendId )
	{
		Debug.Log("发消息给ID = " + friendId + "好友的操作");
		GameObject tpObj		= AssetsManager.GetInstance().GetUIObject("FriendMessageBox");
		if(null == tpObj)
		{
			Debug.Log("加载FriendMessageBox 失败");
			return;
		}
		Transform tpTransform	= (Instantiate(tpObj.transform) as Transform);
		tpTransform.parent		= NGUITools.GetRoot(gameObject).transform;
		tpTransform.localPosition = new Vector3(-0f, 0f, 0f);
		tpTransform.localScale          = new Vector3(1f, 1f, 1f);
		// Opens the box in normal-message mode. The send reply makes Update close the block layer.
		tpTransform.GetComponent<FriendMessageBoxUI>().Show(friendId, FriendMessageBoxUI.FRIEND_MESSAGE_TYPE.SEND_NORMAL_MESSAGE);
	}

	/**
	* 挑战好友
	*/
	public	void	ChallengeFriend( ulong friendId )
	{
		Debug.Log("挑战ID = " + friendId + "好友的操作");
		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(138), 1f);
		// The player's current level and exp are saved in the PVP manager before the request. The
		// reply makes Update call EnterPVEScene.
		PVPMgrIns.PerLevel 												= (UInt16)RoleManager.getInstance().GetGroupLv();
		PVPMgrIns.PerExp												= RoleManager.getInstance().GetGroupExp();
		FriendManager.GetInstance().SendRequestChallengeFriend(friendId);
	}

	/**
	* 刷新列表信息
	*/
	public	void	ReSetFriendListItemInfo(ulong friendId)
	{
		// Redraws only selectedListItem, using fresh data from the manager. Mode 1 also passes the
		// friend's rewardValue, and any other mode changes nothing.
		if(1 == ListType)
		{
			FRIEND_INFO tp_FriendInfo = FriendManager.GetInstance().GetFriendInfoById(friendId);

			// 一个Item中的客制化数据
			CommonListItemUI.Custom_Pattern friendItemPattern = new CommonListItemUI.Custom_Pattern();
			if(tp_FriendInfo.friendBaseInfo.Received == 0 )
			{
				friendItemPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ENCOURAGE;
				friendItemPattern.button_text = UnityHelp.GetTipsStringById( 14043 );
			}
			else if(tp_FriendInfo.friendBaseInfo.Received == 1 )
			{
				friendItemPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ENCOURAGE_DEL;
				friendItemPattern.button_text = UnityHelp.GetTipsStringById( 14044 );
			}
			selectedListItem.GetComponent<CommonListItemUI>().ShowFriend(tp_FriendInfo.friendBaseInfo,friendItemPattern,this,tp_FriendInfo.rewardValue);
		}
		else if(2 == ListType)
		{
			// Recommended players are looked up in the recommend list, not the friend list, and
			// drawn with the same Applied rule as when the grid was built.
			FRIEND_BASE_INFO tp_FriendInfo = FriendManager.GetInstance().GetRecommendFriendById(friendId);

			// 一个Item中的客制化数据
			CommonListItemUI.Custom_Pattern friendItemPattern = new CommonListItemUI.Custom_Pattern();
			if(tp_FriendInfo.Applied)
			{
				friendItemPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_DISABLE;
				friendItemPattern.button_text = UnityHelp.GetTipsStringById(14045);
			}
			else
			{
				friendItemPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL;
				friendItemPattern.button_text = UnityHelp.GetTipsStringById(14042);
			}
			selectedListItem.GetComponent<CommonListItemUI>().ShowFriend(tp_FriendInfo,friendItemPattern,this);
		}
	}

	/**
	* 切换场景
	*/
	private	void	EnterPVEScene(MainSceneUI _autoToShowUI = MainSceneUI.NULL_UI)
	{
		// The target scene name is handed to LoadingSenceName before the loading scene is loaded.
		// Application.LoadLevel replaces the current scene, which destroys this panel.
		StandardDataScript.GetInstance().AutoToShowUI	= _autoToShowUI;
		LoadingSenceName.GetInstance().SetLoadName("PVPScene");
		Application.LoadLevel("LoadingSence");
	}
}

/*
 * A swipeable card for one big chapter in a chapter-selection list. Awake caches the child widgets
 * and the total chapter count. SetChapterItemInfo, which must come next, fills the card with the
 * cover, name sprite, number digits and star progress, and decides whether the chapter is locked.
 * A locked card shows the level-limit overlay, sets isLvLimited and clears the button's
 * uiRootControl so clicks reach no controller; UnlockChapter undoes all three. Drag callbacks turn
 * a horizontal swipe into ScrollChapterList calls on the parent, which is cast to ChapterUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterItem : MonoBehaviour {
	DataManager _commonDataManager;
	UIRootControl parentUIRootControl;         //其父控制类
	Local_ChapterDescription m_chapterInfo;    //所有大章节数据
	int totalBigChapterNum;
	UISprite ChapterCover, ChapterName;         //小图类：章节主图、章节名
	Transform ChapterNum;
	UILabel ChapterNum2;
	Transform limitlv;                  //小图类：等级限制，内有label
	public bool isLvLimited;
	/// <summary>
	/// Per-chapter cover offsets, read with chapter_id - 1, so chapter 3 places its cover at (30,
	/// -27.3).
	/// </summary>
	Vector3[] chapterCoverPos = new Vector3[]{new Vector3 (52.7f, -22.3f, 0),new Vector3 (16f, -16f, 0),new Vector3 (30f, -27.3f, 0),
												new Vector3 (18f, -28.5f, 0),new Vector3 (17f, -28.7f, 0),new Vector3 (26f, -28.2f, 0),
												new Vector3 (49.6f, -23.2f, 0),new Vector3 (16f, -29f, 0),new Vector3 (24f, -34f, 0),		
												new Vector3(19.5f, -34.6f, 0), new Vector3(19f, -22.3f, 0), new Vector3(50.5f, -18f, 0),
												new Vector3(21f, -12f, 0), new Vector3(20f, -29.6f, 0), new Vector3(19f, 0, 0),
												new Vector3(16.8f, -38f, 0), new Vector3(18f, -11f, 0), new Vector3(19.5f, -37.3f, 0),
												new Vector3(15.2f, 1f, 0), new Vector3(18f, -20.7f, 0), new Vector3(18f, -26.8f, 0),
												new Vector3(18, -33.51f, 0), new Vector3(18, 2.8f, 0), new Vector3(18, -28.3f, 0),
												new Vector3(18, 0, 0), new Vector3(18, 0, 0), new Vector3(18, -17.33f, 0),
												new Vector3(18, -20.8f, 0), new Vector3(18, 0, 0), new Vector3(18, -39.8f, 0),
												new Vector3(18, -37.41f, 0), new Vector3(41.8f, -30.6f, 0), new Vector3(32.5f, -38.4f, 0), new Vector3(18f, -38.4f, 0)};

	UILabel Label_ChapterPassStarLevel; // 章节通关星级


	void Awake(){
		// Used in OnDragEnd as the upper bound for swiping to a next chapter.
		totalBigChapterNum = StandardDataScript.GetInstance().GetChapterDescription().Count;
		ChapterCover = transform.FindChild ("Information/Sp_ChapterCover").GetComponent<UISprite>();
		ChapterName = transform.FindChild ("Information/Sp_ChapterName").GetComponent<UISprite>();
		ChapterNum = transform.FindChild ("Information/ChapterNum");
		ChapterNum2 = transform.FindChild ("Information/Label_ChapterNum2").GetComponent<UILabel> ();

		Label_ChapterPassStarLevel = transform.FindChild("Information/Label_StarLevel").GetComponent<UILabel>();

		limitlv = transform.FindChild ("Information/Sp_LevelLimit");
		// Needs a scene object named _SceneManager holding a DataManager.
		_commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
	}
	public void SetChapterItemInfo(Local_ChapterDescription chapterDescription, UIRootControl uiRootControl){
		m_chapterInfo = chapterDescription;
		parentUIRootControl = uiRootControl;

		transform.FindChild ("Information/Sp_ChapterCover").localPosition = chapterCoverPos[chapterDescription.chapter_id - 1];
		//章节图片
		StartCoroutine(_commonDataManager.LoadImgAndSetInSprite (chapterDescription.chapter_img_id, ChapterCover, chapterDescription.chapter_img_id.ToString()+"_1"));			
		resource_image_info tmpResourceImageInfo = StandardDataScript.GetInstance ().GetResourceImagePathByImageID (chapterDescription.chapter_img_id);
		// The image id loaded for both the cover and the name sprite is resolved to its image name
		// and added to ChapterDataManager's ToBeDestroyedList.
		ChapterDataManager.GetInstance ().ToBeDestroyedList.Add (tmpResourceImageInfo.iMageName);

		//章节数字图片  (第一话会少一位数，其他话就只有数字，不是第xx话)
		Transform chapterNumTransform = transform.FindChild ("Information/ChapterNum");
		// Chapter 1 shows only the first_chapter background with no digits; every other chapter
		// shows chapter_id - 1 as digit sprites, so chapter 2 displays 1.
		if (chapterDescription.chapter_id == 1) {
			//移除子 Sprite
			for (int i = 0; i < ChapterNum.childCount; i++) {
				Object.Destroy (ChapterNum.GetChild (i).gameObject);
			}
			// Destroy only takes effect at the end of the frame, so DetachChildren drops the old
			// digits from the hierarchy now; otherwise the FindChild("Num_1") calls below could
			// hit stale sprites.
			ChapterNum.DetachChildren ();
			transform.Find ("Information/Sp_ChapterFontBg").GetComponent<UISprite> ().spriteName = "first_chapter";
		} else {
			//移除子 Sprite
			for (int i = 0; i < ChapterNum.childCount; i++) {
				Object.Destroy (ChapterNum.GetChild (i).gameObject);
			}
			ChapterNum.DetachChildren ();
			transform.Find ("Information/Sp_ChapterFontBg").GetComponent<UISprite> ().spriteName = "font_chapter";
			UnityHelp.CreateNumSpriteByValue (ChapterNum, "TournamenUIAtlas", "Num_", chapterDescription.chapter_id - 1, "D_", 24, 27, 23);  
			// Two-digit values such as 11 (chapter_id 12) get their digits Num_1 and Num_2 spread
			// to x = -8 and 6.
			if (chapterDescription.chapter_id - 1 >= 10) {
				chapterNumTransform.FindChild ("Num_1").localPosition = new Vector3 (-8f, 0, 0);
				chapterNumTransform.FindChild ("Num_2").localPosition = new Vector3 (6f, 0, 0);
			}
		}
		if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English) {
			chapterNumTransform.localPosition = new Vector3 (-12.4f, 187.63f, 0f);
		}
		ChapterNum2.text = (chapterDescription.chapter_id - 1).ToString();
		//个人章节名
		StartCoroutine(_commonDataManager.LoadImgAndSetInSprite (chapterDescription.chapter_img_id, ChapterName, chapterDescription.chapter_img_id.ToString() + "_0"));	

		//章节通关星级
		Label_ChapterPassStarLevel.text = RoleManager.getInstance().GetChapterPassStarByChapterId((uint)chapterDescription.chapter_id) 
            + "/" 
                + StandardDataScript.GetInstance().GetGameInfoListByBigChapterId(chapterDescription.chapter_id).Count*3+"";

		/// 章节解锁　
		/// 进入到解锁章节第一小章节进行开启章节解锁动画　所以大于解锁章节的第一小章节可以进入
		/// 还需要判断进度限制是否成立：战队等级　首达星级　上一章节的解锁章节
		int chapterInforIndex = RoleManager.getInstance ().m_ChapterInfor.Count;
		// Holds the chapter id of the last progress entry from the server, or 0 when there is
		// none.
		uint lastTipChapterIndex = 0;
		if (chapterInforIndex > 0) //有进度数据
			lastTipChapterIndex = RoleManager.getInstance ().m_ChapterInfor [chapterInforIndex - 1].uChapterID;
		if (chapterDescription.chapter_id > 1) { //大于第一章
			uint lastBigChapterID = (uint)(chapterDescription.chapter_id - 1);
			List<Local_ChapterSmallDescription> lastChapterData = StandardDataScript.GetInstance ().GetGameInfoListByBigChapterId ((short)lastBigChapterID);
			// Fetches the server record for the last small chapter of the previous big chapter.
			ChapterInfor firstChapterSmallInfo = RoleManager.getInstance ().GetServerChapterInfoByGameId ((uint)lastChapterData [lastChapterData.Count - 1].game_id);

            // 战队等级不够解锁章节所需要的战队等级时直接限制
            if ((long)RoleManager.getInstance().GetGroupLv() < chapterDescription.request_tema_lv       //战队等级限制
				|| firstChapterSmallInfo.iStar <= 0                                       //该章节解锁条件限制
				|| (lastTipChapterIndex + 1) == (uint)chapterDescription.chapter_id && firstChapterSmallInfo.bPlayerUnlockAnimation == 0) { //进行解锁动画表现
				// Locked when the team level is below request_tema_lv, or that previous stage has
				// no stars, or this chapter directly follows the last progress chapter and its
				// unlock animation flag is still 0. For example, with progress at chapter 4,
				// chapter 5 stays locked until the flag is set. The && binds tighter than the ||s.
				limitlv.gameObject.SetActive (true);
				isLvLimited = true;
				limitlv.FindChild ("Label").GetComponent<UILabel> ().text = chapterDescription.request_tema_lv.ToString ();
				if (GlobalSetting.game_Language == GameLanguage.Vietnamese) {
					limitlv.FindChild ("Label").localPosition = new Vector3 (31.3f, -165.7f, 0f);
				} else if (GlobalSetting.game_Language == GameLanguage.English) {
					limitlv.FindChild ("Label").localPosition = new Vector3 (-35f, -165.7f, 0f);
				}

				// Without a uiRootControl the button has no controller to forward clicks to, so
				// the locked card ignores taps.
				gameObject.GetComponent<UIButtonControl> ().uiRootControl = null;
			} else {
				isLvLimited = false;
				limitlv.gameObject.SetActive (false);
				gameObject.GetComponent<UIButtonControl> ().uiRootControl = uiRootControl;
			}
		} else {   //等于第一章
			isLvLimited = false;
			limitlv.gameObject.SetActive (false);
			gameObject.GetComponent<UIButtonControl> ().uiRootControl = uiRootControl;
		}
	}
	/// <summary>
	/// Relies on parentUIRootControl, which SetChapterItemInfo saves, so it must be called after
	/// that method.
	/// </summary>
	public void UnlockChapter(){
		isLvLimited = false;
		limitlv.gameObject.SetActive (false);
		gameObject.GetComponent<UIButtonControl> ().uiRootControl = parentUIRootControl;
	}
	//handle drag
	Vector2 moveVector;
	void OnDrag(Vector2 delta){
		// Only the latest drag delta is kept; OnDragEnd looks at its x value alone.
		moveVector = delta;
	}
	void OnDragEnd(){
		// Swipes are ignored while a guide with ClientBigId up to 11 is running or while an unlock
		// animation plays.
		if (GuideDataManager.GetInstance ().IsGuideProcessing && GuideDataManager.GetInstance ().ClientBigId <= 11 || ChapterDataManager.GetInstance().bPlayingChapterUnlockAnimation) {
			return;
		}
		
		int index = m_chapterInfo.chapter_id;
		// The card's side of centre shifts the base index: chapter 5 dragged to x > 0 gives index
		// 4, and a right swipe then calls ScrollChapterList(4, 3).
		if (transform.localPosition.x > 0) {  //拖到右边显示左边
			index = m_chapterInfo.chapter_id-1;
		} else if (transform.localPosition.x < 0) {
			index = m_chapterInfo.chapter_id+1;
		}
		int tmp = 0;
		Debug.Log ("move vector.x: " + moveVector.x);
		// Deltas between -1 and 1 scroll nothing; index must stay above 1 to go back and below
		// totalBigChapterNum to go forward.
		if (moveVector.x >= 1) { 
			if (index > 1) { // 上一页
				tmp = index - 1;
				(parentUIRootControl as ChapterUI).ScrollChapterList (index, tmp); 
				Debug.Log ("向右滑");
			}
		} else if (moveVector.x <= -1) { // 下一页
			if (index < totalBigChapterNum) {
				tmp = index + 1;
				(parentUIRootControl as ChapterUI).ScrollChapterList (index, tmp); 
				Debug.Log ("向左滑");
			}
		}
	}
	/// <summary>
	/// Passes the scroll-complete array to the parent ChapterUI unchanged.
	/// </summary>
	void OnScrollComplete(int[] arr){
		(parentUIRootControl as ChapterUI).OnScrollCompleteDelegate (arr);
	}
	public Local_ChapterDescription GetChapterDesc(){
		return m_chapterInfo;
	}
}

/*
 * Builds and runs a horizontal chapter picker that keeps five copies of a template chapter item in
 * a grid, centred on the chapter held in ChapterDataManager.lastSelectBigChapterId. Show calls
 * Init, which finds the child widgets and starts CreatChapterList; that coroutine picks the
 * selected chapter from the player's newest chapter record, lays the five copies 293 units apart
 * and may play an unlock effect that ends in a message to the game server. Each frame, Update
 * rescales the items by their distance from the scroll view centre and writes the centred item's
 * chapter back as the selection. Arrow buttons, the scroll bar and item clicks go through
 * ScrollChapterList, which tweens all five items one slot and blocks further scrolls until
 * ResetChapterList has recycled an edge item and re-sorted the list. Opening a chapter's stages or
 * going back ends in Hide, which destroys the items and this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Receives the transform of the UI or effect that was just shown; used both for the unlock effect
/// and for opening the stage UI.
/// </summary>
public delegate void CallbackShowUI ( Transform obj );
/// <summary>
/// Invoked with no arguments when the chapter unlock effect reports success.
/// </summary>
public delegate void CallbackUnlockChapter ();


/// <summary>
/// Driven by string button names through the two ButtonClick overrides and by the scroll bar
/// through OnScrollBarValueChange.
/// </summary>
public class ChapterUI : UIRootControl {
    private DataManager commonDataManager;

    private UIGrid chapterGrid;
    /// <summary>
    /// Template item that is cloned five times; it is never placed in chapterList itself.
    /// </summary>
    private ChapterItem chapterItem;
    /// <summary>
    /// The five live item transforms, kept in ascending chapter_id order after each scroll so index
    /// 0 and index 4 are always the left and right edges.
    /// </summary>
    private List<Transform> chapterList = new List<Transform>();
    /// <summary>
    /// Count of chapter descriptions; the bound for right scrolling and for the placement branches
    /// in CreatChapterList.
    /// </summary>
    private int totalBigChapterNum;
    private UIScrollBar Scrollbar;
    private Transform Scrollview;

    /// <summary>
    /// Stays false until all five items exist, so Update never scales or reads a partly built list.
    /// </summary>
    private bool LoadChapterListFinished;

    private UILabel Label_DiamondNum;
    private UILabel Label_MoneyNum;
    private UILabel Label_EnergyNum;
    private UILabel Label_PhysicalNum;

    /// <summary>
    /// The item last clicked; CallbackShowCheckPointUI reads it, so it must be set before the stage
    /// UI is opened.
    /// </summary>
    private GameObject currentSmallChapter;
    /// <summary>
    /// Set when Show receives any non-null param; decides where Btn_Back leads.
    /// </summary>
    private bool isBackToMatchEntranceUI;
    /// <summary>
    /// True from the start of a scroll tween until ResetChapterList finishes; ScrollChapterList
    /// drops calls while it is set.
    /// </summary>
    private bool isScrollingChapterList;

    /// <summary>
    /// Any items left from an earlier build are destroyed before the new build starts; the list is
    /// filled over several frames, so LoadChapterListFinished is cleared first.
    /// </summary>
    public void Init () {
        gameObject.SetActive( true );
        commonDataManager = GameObject.Find( "_SceneManager" ).GetComponent<DataManager>();

        transform.FindChild( "header/Sp_Title" ).GetComponent<UILabel>().text = UnityHelp.GetTipsStringById( 12036 );
        chapterItem    = transform.FindChild( "ChapterItem" ).GetComponent<ChapterItem>();
        chapterGrid    = transform.FindChild( "Scrollview/Grid" ).GetComponent<UIGrid>();
        Scrollview     = transform.FindChild( "Scrollview" );
        Scrollbar      = transform.FindChild( "Scrollbar" ).GetComponent<UIScrollBar>();

        Label_DiamondNum  = transform.FindChild( "header/MoneyInfo/PayUI_diamond/Text_Box/Label" ).GetComponent<UILabel>();
        Label_MoneyNum    = transform.FindChild( "header/MoneyInfo/PayUI_money/Text_Box/Label" ).GetComponent<UILabel>();
        Label_EnergyNum   = transform.FindChild( "header/MoneyInfo/PayUI_energy/Text_Box/Label" ).GetComponent<UILabel>();
        Label_PhysicalNum = transform.FindChild( "header/MoneyInfo/PayUI_physical/Text_Box/Label" ).GetComponent<UILabel>();

        LoadChapterListFinished = false;
        DestroyChapterList();
        StartCoroutine( CreatChapterList() );
    }


    /// <summary>
    /// Other pages are hidden first and Hide is subscribed to OnUIPageHide, so a later page-hide
    /// event tears this UI down.
    /// </summary>
    public void Show ( object param = null ) {
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        Init();
        UpdateMoneyInfo();

        /*  
        *   if UI switch from MatchEntranceUI , 'param' will != null
        *   then set isBackToMatchEntranceUI = true 
        */
        if ( param != null ) {
            isBackToMatchEntranceUI = true;
        }

        // Records the atlas names that CheckPointUI loads, so the Btn_Back path can unload them
        // through ToBeDestroyedList.
        ChapterDataManager.GetInstance().ToBeDestroyedList.Add( "TournamenUIAtlas" );
        ChapterDataManager.GetInstance().ToBeDestroyedList.Add( "TournamentBgAtlas" );
    }


    /// <summary>
    /// The handler is removed first so the event cannot reach this object after it is destroyed
    /// below.
    /// </summary>
    public void Hide () {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;

        DestroyChapterList();
        LoadChapterListFinished = false;

        // Clears the flag so the arrow buttons are not left blocked if the UI closes during an
        // unlock effect.
        ChapterDataManager.GetInstance().bPlayingChapterUnlockAnimation = false;
        gameObject.SetActive( false );
        // Destroying the object also stops every coroutine started on it, including the list build
        // and the unlock timers.
        Destroy( gameObject );
    }



    /// <summary>
    /// The refresh flag is consumed here, so each time it is raised the currency labels are rebuilt
    /// once.
    /// </summary>
    void Update () {
        if ( LoadChapterListFinished ) {
            UpdateChapterScale();
        }

        if ( RoleManager.getInstance().isRefreshPlayerInfo ) {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            UpdateMoneyInfo();
        }
    }


    /// <summary>
    /// Diamonds and money switch to a shortened form at 10,000,000 or more: the value is divided by
    /// 10000 and a tip string is appended, so 12,345,678 shows as 1234 followed by that string;
    /// smaller values show in full.
    /// </summary>
    private void UpdateMoneyInfo () {
        uint diamondNum = RoleManager.getInstance().GetPlayerDiamond();

        if ( diamondNum >= 10000000 ) {
            Label_DiamondNum.text = (int) ( diamondNum / 10000 ) + UnityHelp.GetTipsStringById( 1018 );
        }
        else {
            Label_DiamondNum.text = diamondNum.ToString();
        }


        uint moneyNum = RoleManager.getInstance().GetPlayerMoney();

        if ( moneyNum >= 10000000 ) {
            Label_MoneyNum.text = (int) ( moneyNum / 10000 ) + UnityHelp.GetTipsStringById( 1018 );
        }
        else {
            Label_MoneyNum.text = moneyNum.ToString();
        }

        Label_EnergyNum.text = RoleManager.getInstance().GetPlayerEnergy().ToString();
        Label_PhysicalNum.text = RoleManager.getInstance().GetPlayerPhy().ToString();

    }


    /// <summary>
    /// Runs as a coroutine: first it settles lastSelectBigChapterId, then it creates the five items
    /// one per frame, then it may start the unlock effect, and last it syncs the scroll bar and
    /// registers the UI as shown. It assumes at least five chapter descriptions, since it indexes
    /// five consecutive entries.
    /// </summary>
    public IEnumerator CreatChapterList () {
        chapterList.Clear();

        totalBigChapterNum = StandardDataScript.GetInstance().GetChapterDescription().Count;

        bool isChapterLockedOpen = false;
        int chapterInforNum = RoleManager.getInstance().m_ChapterInfor.Count;

        // While the guide is running with a guide_id of 11 or lower, selection starts at chapter
        // 1; later steps may still change it.
        if ( GuideDataManager.GetInstance().IsGuideProcessing ) {
            Newbee_Guide_Info guideInfo = GuideDataManager.GetInstance().CurGuideInfo;
            if ( guideInfo.guide_id <= 11 ) {
                ChapterDataManager.GetInstance().lastSelectBigChapterId = 1;
            }
        }

        // The newest chapter record is the last entry of m_ChapterInfor; with no records, chapter
        // 1 is selected.
        if ( chapterInforNum > 0 ) {
            ChapterInfor chapterInfor_newest = RoleManager.getInstance().m_ChapterInfor[chapterInforNum - 1];
            byte isGameEnd = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId( (short) chapterInfor_newest.uGameID ).is_end;
            // If the newest record's game is not the end of its chapter, an existing selection is
            // kept and only a zero selection falls back to the record's chapter.
            if ( isGameEnd == 0 ) {
                ChapterDataManager.GetInstance().lastSelectBigChapterId = (int) ( ( ChapterDataManager.GetInstance().lastSelectBigChapterId == 0 ) ? (int) chapterInfor_newest.uChapterID : ChapterDataManager.GetInstance().lastSelectBigChapterId );
            }
            else {
                // When that record is a chapter end with at least one star, the next chapter opens
                // if the group level meets its required team level and the record is not already
                // in the last chapter; otherwise the same keep-or-default rule applies. An end
                // record with no stars leaves the selection unchanged.
                if ( chapterInfor_newest.iStar > 0 ) {
                    ulong requestScore = RoleManager.getInstance().GetGroupLv();

                    Local_ChapterDescription local_ChapterDescription = StandardDataScript.GetInstance().GetChapterDescriptionFormId( (short) ( chapterInfor_newest.uChapterID + 1 ) );
                    if (requestScore >= (ulong) local_ChapterDescription.request_tema_lv && chapterInfor_newest.uChapterID < totalBigChapterNum) {
                        isChapterLockedOpen = true;
                        ChapterDataManager.GetInstance().lastSelectBigChapterId = (int) chapterInfor_newest.uChapterID + 1;

                        int serverChapterInfoNum = RoleManager.getInstance().m_ChapterInfor.Count;
                        List<Local_ChapterSmallDescription> newBigChapterSmallInfo = StandardDataScript.GetInstance().GetGameInfoListByBigChapterId( (short) ( ChapterDataManager.GetInstance().lastSelectBigChapterId-1 ) );
                        // Get last small chapter in chapter
                        ChapterInfor newBigChapterServerInfo = RoleManager.getInstance().GetServerChapterInfoByGameId( (uint) newBigChapterSmallInfo[newBigChapterSmallInfo.Count - 1].game_id );

                        if ( newBigChapterServerInfo.bPlayerUnlockAnimation == 1 ) {
                            ChapterDataManager.GetInstance().lastSelectBigChapterId = ChapterDataManager.GetInstance().lastSelectBigChapterId;
                        }
                    } else {
                        ChapterDataManager.GetInstance().lastSelectBigChapterId = (int) ( ( ChapterDataManager.GetInstance().lastSelectBigChapterId == 0 ) ? (int) chapterInfor_newest.uChapterID : ChapterDataManager.GetInstance().lastSelectBigChapterId );
                    }
                }
            }
        }
        else {
            ChapterDataManager.GetInstance().lastSelectBigChapterId = 1;
        }


        uint maxUnlockedChapterId = 0;

        // The highest chapter the player has reached is the newest record's chapter, or 1 with no
        // records.
        if ( RoleManager.getInstance().m_ChapterInfor.Count > 0 ) {
            maxUnlockedChapterId = RoleManager.getInstance().m_ChapterInfor[RoleManager.getInstance().m_ChapterInfor.Count - 1].uChapterID;
        }
        else {
            maxUnlockedChapterId = 1;
        }

        // Selection is clamped to that chapter unless a new chapter was just opened; for example,
        // a stored 6 with a newest record in chapter 4 becomes 4.
        if ( !isChapterLockedOpen && ChapterDataManager.GetInstance().lastSelectBigChapterId > maxUnlockedChapterId ) {
            ChapterDataManager.GetInstance().lastSelectBigChapterId=(int)maxUnlockedChapterId;
        }

        // 设置绘制第一个章节的X轴坐标
        int tempX = -586;
        // The start X is chosen so that the item for list entry lastSelectBigChapterId - 1 ends at
        // x = 0. Default -586 is two 293-unit slots left of centre, for a selection in third
        // place; selection 1 starts at 0, selection 2 at -293, the last chapter at -1172 and the
        // one before it at -879.
        if ( ChapterDataManager.GetInstance().lastSelectBigChapterId == 2 ) {
            tempX = -293;
        } else if ( ChapterDataManager.GetInstance().lastSelectBigChapterId == 1 ) {
            tempX = 0;
        } else if ( ChapterDataManager.GetInstance().lastSelectBigChapterId == totalBigChapterNum ) {
            tempX = -1172;
        } else if( ChapterDataManager.GetInstance().lastSelectBigChapterId == totalBigChapterNum-1 ) {
            tempX = -879;
        }

        // 设置五个章节绘制起始点
        int tempI = 0;
        // First list entry to draw. With 10 chapters and selection 5 this gives entry 2, so
        // entries 2 to 6 are drawn and entry 4 lands third at x = 0. Selections 1 and 2 start at
        // entry 0, and selections from totalBigChapterNum - 3 up use the last five entries.
        if ( ChapterDataManager.GetInstance().lastSelectBigChapterId >= 3 && ChapterDataManager.GetInstance().lastSelectBigChapterId < totalBigChapterNum - 2 ) {
            tempI = ChapterDataManager.GetInstance().lastSelectBigChapterId - 3;
        } else if ( ChapterDataManager.GetInstance().lastSelectBigChapterId >= totalBigChapterNum - 3 ) {   //从最近的那一章往前划是固定的     
            tempI = totalBigChapterNum - 5;             //最后一章往前数五章（因为因为最近章节是往前数第三章）
        }

        // 画出五个章节的坐标和内容
        for ( int i = tempI; i < tempI + 5; i++ ) {
            // Each copy is named by its list index, parented to the grid at unit scale, and placed
            // one 293-unit slot to the right of the one before.
            Transform tempTransform = Instantiate( chapterItem.transform ) as Transform;
            tempTransform.name = i.ToString();
            tempTransform.parent = chapterGrid.transform;
            tempTransform.localScale = Vector3.one;
            tempTransform.localPosition = new Vector3( tempX, 0f, 0f );
            tempX += 293;

            tempTransform.gameObject.SetActive( true );

            ChapterItem chapterItem1 = tempTransform.GetComponent<ChapterItem>();
            chapterItem1.SetChapterItemInfo( StandardDataScript.GetInstance().GetChapterDescription()[i], this );
            chapterList.Add( tempTransform );

            // Creating one item per frame spreads the build; Update does not touch the list until
            // the loop has ended.
            yield return new WaitForEndOfFrame();
        }

        LoadChapterListFinished = true;

        // Only when this build opened a new chapter: the server record checked is the last stage
        // of the chapter before the selection, and the effect plays only if that record exists and
        // its unlock animation flag is still 0.
        if ( isChapterLockedOpen && ChapterDataManager.GetInstance().lastSelectBigChapterId >= 2 ) {
            // The count is captured now, so the success callback marks the record that was newest
            // at this moment.
            int serverChapterInfoNum = RoleManager.getInstance().m_ChapterInfor.Count;
            List<Local_ChapterSmallDescription> newBigChapterSmallInfo = StandardDataScript.GetInstance().GetGameInfoListByBigChapterId( (short) ( ChapterDataManager.GetInstance().lastSelectBigChapterId-1 ) );
            //  Get last small chapter in chapter
            ChapterInfor newBigChapterServerInfo = RoleManager.getInstance().GetServerChapterInfoByGameId( (uint) newBigChapterSmallInfo[newBigChapterSmallInfo.Count - 1].game_id );

            // Finds which of the five items shows the selected chapter; if none matches, item 0 is
            // used.
            int newchapterId = 0;
            for ( int i = 0; i < 5; i++ ) {
                Local_ChapterDescription chapterDesc = chapterList[i].GetComponent<ChapterItem>().GetChapterDesc();
                if ( chapterDesc.chapter_id == ChapterDataManager.GetInstance().lastSelectBigChapterId ) {
                    newchapterId = i;
                }
            }

            if ( newBigChapterServerInfo.uChapterID != 0 && newBigChapterServerInfo.bPlayerUnlockAnimation == 0 ) {
                CallbackShowUI callbackShowUI = new CallbackShowUI( ( Transform trans ) =>
                {
                    StartCoroutine( WaitToDeactiveLockIcon() );
                } );

                // On success the local record is flagged first, so a rebuild will not replay the
                // effect, then the server is told which chapter was unlocked.
                CallbackUnlockChapter callbackUnlockChapter = new CallbackUnlockChapter( () =>
                {
                    //  When play unlock  success animation , client should send this msg server .
                    RoleManager.getInstance().m_ChapterInfor[serverChapterInfoNum - 1].bPlayerUnlockAnimation = 1;
                    SendPlayUnlockAnimToGS();
                } );

                // This flag blocks the arrow buttons until UnlockChapter clears it 1.9 s later.
                ChapterDataManager.GetInstance().bPlayingChapterUnlockAnimation = true;
                commonDataManager.PlayEffect( chapterList[newchapterId], "FX_ChapterUnlock", Vector3.zero, Vector3.one, .5f, 1.5f, true, "FX_ChapterUnlock", true, callbackShowUI, callbackUnlockChapter );

                StartCoroutine( UnlockChapter( newchapterId, 1.9f ) );

            }
        }

        // Maps the selection onto the bar's 0 to 1 range as (selection - 1) / (count - 1); with 10
        // chapters, selection 4 gives 3 / 9, about 0.333.
        Scrollbar.value = ( ChapterDataManager.GetInstance().lastSelectBigChapterId - 1 ) * 1f / ( StandardDataScript.GetInstance().GetChapterDescription().Count - 1 );

        UIPageManager.GetInstance().CurShowUIList.Add ( GameSceneUI.ChapterUI );
    }


    /// <summary>
    /// Waits out the effect, switches the item to its unlocked look, then releases the arrow-button
    /// block.
    /// </summary>
    private IEnumerator UnlockChapter ( int index, float delayTime ) {
        yield return new WaitForSeconds ( delayTime );
        chapterList[index].GetComponent<ChapterItem>().UnlockChapter();
        ChapterDataManager.GetInstance().bPlayingChapterUnlockAnimation = false;
    }


    /// <summary>
    /// Moves all five items one slot at once, whatever the gap between the two chapters; the
    /// selection itself changes only when the pair reaches OnScrollCompleteDelegate or Update sees
    /// a new centred item.
    /// </summary>
    public void ScrollChapterList ( int fromChapter, int toChapter ) {

        if ( isScrollingChapterList ) {
            return;
        }
        isScrollingChapterList = true;

        Scrollbar.value = ( toChapter - 1 ) * 1f / ( StandardDataScript.GetInstance().GetChapterDescription().Count - 1 );

        // Moving to a lower chapter shifts the items right by 293; moving to a higher one shifts
        // them left.
        int moveDiff = ( fromChapter - toChapter > 0 ) ? 1 : -1;

        for ( int i = 0; i <= 4; i++ ) {
            Hashtable moveHashTable = new Hashtable();
            moveHashTable.Add( "position", new Vector3( chapterList[i].transform.localPosition.x + 293 * moveDiff, chapterList[i].transform.localPosition.y, 0 ) );
            moveHashTable.Add( "islocal", true );
            moveHashTable.Add( "time", .15f );
            moveHashTable.Add( "easeType", iTween.EaseType.easeOutQuad );
            // Only the fifth tween carries the completion handler and the from/to pair, so
            // completion logic runs once per scroll.
            if ( i == 4 ) {
                moveHashTable.Add( "oncomplete", "OnScrollComplete" );
                moveHashTable.Add( "oncompleteparams", new int[2] { fromChapter, toChapter } );
            }
            iTween.MoveTo( chapterList[i].gameObject, moveHashTable );
        }
    }


    /// <summary>
    /// arr holds the from and to chapters. The target becomes the selection, the unlock effect may
    /// play for it as in CreatChapterList, and the list is then recycled and re-sorted.
    /// </summary>
    public void OnScrollCompleteDelegate ( int[] arr ) {
        int lastId = arr[1];
        ChapterDataManager.GetInstance().lastSelectBigChapterId = lastId;

        if ( lastId >= 2 ) {
            int newchapterId = 0;
            for ( int i = 0; i < 5; i++ ) {
                // The count checks let this run after the items were destroyed without indexing an
                // empty list; newchapterId then stays 0.
                if ( chapterList.Count > 0 ) {
                    Local_ChapterDescription chapterDesc = chapterList[i].GetComponent<ChapterItem>().GetChapterDesc();
                    if ( chapterDesc.chapter_id == lastId ) {
                        newchapterId = i;
                    }

                }
            }

            int serverChapterInfoNum = RoleManager.getInstance().m_ChapterInfor.Count;
            List<Local_ChapterSmallDescription> newBigChapterSmallInfo = StandardDataScript.GetInstance().GetGameInfoListByBigChapterId( (short) ( lastId-1 ) );
            //  Get last small chapter in chapter
            ChapterInfor newBigChapterServerInfo = RoleManager.getInstance().GetServerChapterInfoByGameId( (uint) newBigChapterSmallInfo[newBigChapterSmallInfo.Count - 1].game_id );

            // Same rule as the build: play only if the previous chapter's last stage has a server
            // record whose animation flag is still 0.
            if ( chapterList.Count > 0 && newBigChapterServerInfo.uChapterID != 0 && newBigChapterServerInfo.bPlayerUnlockAnimation == 0 ) {
                CallbackShowUI callbackShowUI = new CallbackShowUI( ( Transform trans ) =>
                {
                    new Task( WaitToDeactiveLockIcon(), true );
                } );

                CallbackUnlockChapter callbackUnlockChapter = new CallbackUnlockChapter( () =>
                {
                    //  When play unlock  success animation , client should send this msg server .
                    RoleManager.getInstance().m_ChapterInfor[serverChapterInfoNum - 1].bPlayerUnlockAnimation = 1;
                    SendPlayUnlockAnimToGS();
                } );

                ChapterDataManager.GetInstance().bPlayingChapterUnlockAnimation = true;
                commonDataManager.PlayEffect( chapterList[newchapterId], "FX_ChapterUnlock", Vector3.zero, Vector3.one, .5f, 1.5f, true, "FX_ChapterUnlock", true, callbackShowUI, callbackUnlockChapter );

                StartCoroutine( UnlockChapter( newchapterId, 1.9f ) );

            }
        }

        // Always reached, so the scroll lock is released even when no effect plays.
        ResetChapterList( arr[0], arr[1] );
    }

    #region Update ChapterList Logic
    /// <summary>
    /// An item's screen offset is its local X plus the scroll view's X. Scale is 1 - |offset| /
    /// 1200: an item within 10 units of centre scales near 1 and becomes the selection, while
    /// others are floored at 0.8, so any offset of 240 or more gives exactly 0.8.
    /// </summary>
    private void UpdateChapterScale () {
        float ScrollviewX = Scrollview.localPosition.x;
        float scale = 0;
        float tempPosOffset = 0f;

        for ( int i = 0; i < chapterList.Count; i++ ) {
            if ( chapterList[i].localPosition.x + ScrollviewX > -10f && chapterList[i].localPosition.x + ScrollviewX < 10f ) {
                tempPosOffset = Math.Abs( ScrollviewX + chapterList[i].localPosition.x ) * 1f / 1200;
                scale = 1 - tempPosOffset;
                if ( scale >= 1.0f )
                    scale = 1f;
                // The highlight shows on the centred item only when it is not level-limited.
                chapterList[i].FindChild( "SelectedLight" ).gameObject.SetActive( !chapterList[i].GetComponent<ChapterItem>().isLvLimited );

                // Writing the selection every frame keeps it in step with a drag of the scroll
                // view.
                ChapterDataManager.GetInstance().lastSelectBigChapterId = chapterList[i].GetComponent<ChapterItem>().GetChapterDesc().chapter_id;
            } else {
                tempPosOffset = Math.Abs( ScrollviewX + chapterList[i].localPosition.x ) * 1f / 1200;
                scale = 1 - tempPosOffset;
                if ( scale <= 0.8f )
                    scale = 0.8f;

                chapterList[i].FindChild( "SelectedLight" ).gameObject.SetActive( false );

            }
            chapterList[i].localScale = new Vector3( scale, scale, 1.0f );
        }
    }

    /// <summary>
    /// After a scroll toward a lower chapter, the rightmost item is moved to the far left slot
    /// (-586) and shows entry next - 3; after a scroll toward a higher one, the leftmost item moves
    /// to the far right slot (586) and shows entry next + 1. Near either end no item is recycled,
    /// because the five fixed end entries are already in place.
    /// </summary>
    public void ResetChapterList ( int last, int next ) {
        // Example with 10 chapters, scrolling from 5 to 4: items for entries 2 to 6 sat at -293 to
        // 879 after the tween; next = 4 is in range, so the item at 879 moves to -586 and shows
        // entry 1, leaving entries 1 to 5 centred on entry 3.
        if ( last - next > 0 ) {
            if ( next >= 3 & next <= totalBigChapterNum - 3 ) {
                chapterList[4].name = ( StandardDataScript.GetInstance().GetChapterDescription()[next - 3].chapter_id - 1 ).ToString();
                chapterList[4].localPosition = new Vector3( -586, 0, 0 );
                chapterList[4].GetComponent<ChapterItem>().SetChapterItemInfo( StandardDataScript.GetInstance().GetChapterDescription()[next - 3], this );
            }
        } else if ( last - next < 0 ) {
            if ( next >= 4 && next <= totalBigChapterNum - 2 ) {
                chapterList[0].name = ( StandardDataScript.GetInstance().GetChapterDescription()[next + 1].chapter_id - 1 ).ToString();
                chapterList[0].localPosition = new Vector3( 586, 0, 0 );
                chapterList[0].GetComponent<ChapterItem>().SetChapterItemInfo( StandardDataScript.GetInstance().GetChapterDescription()[next + 1], this );
            }
        }

        // Bubble sort by chapter_id puts the recycled item back at the correct end of the list, so
        // later recycles pick the true edges.
        for ( int i = 1; i < chapterList.Count; i++ ) {
            for ( int j = 0; j < chapterList.Count - i; j++ ) {
                ChapterItem chapterPiem1 = chapterList[j].GetComponent<ChapterItem>();
                ChapterItem chapterPiem2 = chapterList[j + 1].GetComponent<ChapterItem>();

                if ( chapterPiem1.GetChapterDesc().chapter_id > chapterPiem2.GetChapterDesc().chapter_id ) {
                    Transform chapterTransform = chapterList[j];
                    chapterList[j] = chapterList[j + 1];
                    chapterList[j + 1] = chapterTransform;
                }
            }
        }

        // Releases the guard set in ScrollChapterList, allowing the next scroll.
        isScrollingChapterList = false;
    }
    #endregion

    /// <summary>
    /// The bands above 0.6 step forward and the bands below step back. A forward band is ignored
    /// while the last chapter is selected, and a back band while chapter 1 is selected.
    /// </summary>
    public void OnScrollBarValueChange ( float value ) {
        // Each band moves only one chapter, however far the bar is dragged, and calls that arrive
        // during a tween are dropped by ScrollChapterList.
        if ( value > .8f ) {//滑到最左边
            if ( ChapterDataManager.GetInstance().lastSelectBigChapterId < totalBigChapterNum ) {
                ScrollChapterList( ChapterDataManager.GetInstance().lastSelectBigChapterId, ChapterDataManager.GetInstance().lastSelectBigChapterId + 1 );
            }
        } else if ( value > .6f ) {//.8-.6
            if ( ChapterDataManager.GetInstance().lastSelectBigChapterId < totalBigChapterNum ) {
                ScrollChapterList( ChapterDataManager.GetInstance().lastSelectBigChapterId, ChapterDataManager.GetInstance().lastSelectBigChapterId + 1 );
            }
        } else if ( value > .4f ) {//.6-.4
            if ( ChapterDataManager.GetInstance().lastSelectBigChapterId > 1 ) {
                ScrollChapterList( ChapterDataManager.GetInstance().lastSelectBigChapterId, ChapterDataManager.GetInstance().lastSelectBigChapterId - 1 );
            }
        } else if ( value > .2f ) {//.4-.2
            if ( ChapterDataManager.GetInstance().lastSelectBigChapterId > 1 ) {
                ScrollChapterList( ChapterDataManager.GetInstance().lastSelectBigChapterId, ChapterDataManager.GetInstance().lastSelectBigChapterId - 1 );
            }
        } else {//.2-0 滑到最右边
            if ( ChapterDataManager.GetInstance().lastSelectBigChapterId > 1 ) {
                ScrollChapterList( ChapterDataManager.GetInstance().lastSelectBigChapterId, ChapterDataManager.GetInstance().lastSelectBigChapterId - 1 );
            }
        }
    }



    /// <summary>
    /// Called 0.5 s after the unlock effect shows; it finds the item for the current selection,
    /// falling back to item 0, and hides its red lock mask.
    /// </summary>
    IEnumerator WaitToDeactiveLockIcon () {
        yield return new WaitForSeconds ( .5f );

        int posIndex = 0;
        for ( int i = 0; i < 5; i++ ) {
                if ( chapterList[i].GetComponent<ChapterItem>().GetChapterDesc().chapter_id == ChapterDataManager.GetInstance().lastSelectBigChapterId ) {
                    posIndex = i;
                }
            }
        chapterList[posIndex].FindChild( "Information/Sp_LevelLimit/Sp_RedMask" ).gameObject.SetActive( false );
    }

    /// <summary>
    /// Sends the selected chapter id as four bytes in the platform's byte order from BitConverter;
    /// the id is read at send time, after the success callback has run.
    /// </summary>
    private void SendPlayUnlockAnimToGS () {
        byte[] buff = new byte[4];

        int index = 0;
        System.BitConverter.GetBytes( ChapterDataManager.GetInstance().lastSelectBigChapterId ).CopyTo( buff, index );
        index += 4;

        NetWorkManager.GetInstance().SendToGameServer ( GLOBAL_OPCODE.CG_USE_ANIMATION_P, buff );
    }


    #region Button Click
    /// <summary>
    /// Every click plays the button sound before dispatch; unknown names do nothing else.
    /// </summary>
    public override void ButtonClick ( string btnName ) {
        UnityHelp.PlaySound( NGUITools.GetRoot( gameObject ).transform, "sfx_button_1" );

        switch ( btnName ) {
            // Back to last UI
            case "Btn_Back" : {

                // Returning to the match entrance creates that UI under UI Root, shows it only
                // after its two atlases load, and closes this UI right away; the load callback
                // refers to the new instance, not to this object.
                if ( isBackToMatchEntranceUI ) {
                    GameObject matchEntraceUIObj = AssetsManager.GetInstance().GetUIObject( "MatchEntranceUI", string.Empty );
                    if ( matchEntraceUIObj == null ) {
                        // On failure the method returns before the atlas unload loop below.
                        Debug.LogError( "打开功能界面 MatchEntranceUI 失败" );
                        return;
                    }

                    Transform matchEntranceInstance = Instantiate( matchEntraceUIObj.transform ) as Transform;
                    matchEntranceInstance.parent = GameObject.Find( "UI Root" ).transform;
                    matchEntranceInstance.localScale = Vector3.one;

                    ListLoader listLoader = new ListLoader( ListLoader.LoadMode.SingleCoroutineMode );
                    listLoader.Add( "CompetitionSelectBgAtlas", "ui/CompetitionSelectBgAtlas.unity3d" );
                    listLoader.Add( "CompetitionSelectUIAtlas", "ui/CompetitionSelectUIAtlas.unity3d" );
                    listLoader.ListFinished += ( bool finished ) =>
                        {
                            matchEntranceInstance.GetComponent<MatchEntranceUI>().Show( null );
                        };
                    listLoader.StartLoad();

                    Hide();

                } else {
                    // This path opens the main window and does not call Hide here.
                    commonDataManager.OpenFunctionUI( "MainWindowUI", null,null,null,null,null );
                }

                // Unloads the atlases named in ToBeDestroyedList, which Show fills with the stage
                // UI atlases.
                foreach ( string atlasName in ChapterDataManager.GetInstance().ToBeDestroyedList ) {
                    AssetsManager.GetInstance().UnloadUIAtlasbyUIName( atlasName );
                }
            }
            break;



            case "Sp_LeftBtn" : {

                // During the guide, left scrolling is allowed only once ServerBigId is above 11.
                if ( !GuideDataManager.GetInstance().IsGuideProcessing || (GuideDataManager.GetInstance().IsGuideProcessing && GuideDataManager.GetInstance().ServerBigId>11) ) {
                    // Blocked at chapter 1 and while an unlock effect is playing.
                    if ( ChapterDataManager.GetInstance().lastSelectBigChapterId > 1 && !ChapterDataManager.GetInstance().bPlayingChapterUnlockAnimation ) {
                        ScrollChapterList( ChapterDataManager.GetInstance().lastSelectBigChapterId, ChapterDataManager.GetInstance().lastSelectBigChapterId - 1 );
                    }
                }


            }
            break;

            case "Sp_RightBtn" : {

                // The same rules mirrored for the right side: blocked at the last chapter, during
                // an unlock effect, or while the guide's ServerBigId is 11 or lower.
                if ( ChapterDataManager.GetInstance().lastSelectBigChapterId < totalBigChapterNum && !ChapterDataManager.GetInstance().bPlayingChapterUnlockAnimation ) {                 
                if ( !GuideDataManager.GetInstance().IsGuideProcessing || ( GuideDataManager.GetInstance().IsGuideProcessing && GuideDataManager.GetInstance().ServerBigId > 11 ) ) {
                    ScrollChapterList( ChapterDataManager.GetInstance().lastSelectBigChapterId, ChapterDataManager.GetInstance().lastSelectBigChapterId + 1 );
                }
                }

            }
            break;


            case "Btn_Add_diamond": {
                    commonDataManager.OpenFunctionUI( "Recharge_UI", null, null, null, null, null );
            } 
			break;

            case "Btn_Add_money": {
                    commonDataManager.OpenFunctionUI( "BuyGoldCoinUI", null, null, null, null, null );
            } 
			break;

            case "Btn_Add_energy": {
                    // The buy type is set before the shared energy/physical purchase UI opens, so
                    // that UI knows which resource to sell.
                    MainBuyManager.GetInstance().SetBuyType( moneyType.ENERGY );
                    commonDataManager.OpenFunctionUI( "BuyEnergyPhysicalUI", null, null, null, null, null );
            } 
			break;

            case "Btn_Add_physical": {
                    MainBuyManager.GetInstance().SetBuyType( moneyType.PHYSICAL );
                    commonDataManager.OpenFunctionUI( "BuyEnergyPhysicalUI", null, null, null, null, null );
            } 
			break;
        }
    }

    /// <summary>
    /// Clicking a chapter other than the centred one first scrolls one slot toward it, then opens its stages
    /// after 0.2 s per chapter of distance plus 0.2 s. The distance is measured after the scroll
    /// call, because a drag can change lastSelectBigChapterId.
    /// </summary>
    public override void ButtonClick ( string btnName, GameObject gameobjcet ) {
        UnityHelp.PlaySound( NGUITools.GetRoot( gameObject ).transform, "sfx_button_1" );

        // Clicks on objects without a ChapterItem are ignored after the sound plays.
        if ( gameobjcet.GetComponent<ChapterItem>() != null ) {
        currentSmallChapter = gameobjcet;

        Local_ChapterDescription chapterDesc = currentSmallChapter.GetComponent<ChapterItem>().GetChapterDesc();
        int id = chapterDesc.chapter_id;
        if ( id != ChapterDataManager.GetInstance().lastSelectBigChapterId ) {
            // Scrolls one step toward the clicked chapter even when it is two slots away.
            ScrollChapterList( ChapterDataManager.GetInstance().lastSelectBigChapterId, ChapterDataManager.GetInstance().lastSelectBigChapterId + ( id > ChapterDataManager.GetInstance().lastSelectBigChapterId ? 1 : -1 ) );
            chapterDesc = currentSmallChapter.GetComponent<ChapterItem>().GetChapterDesc();
            // Example: selection 4 and a click on chapter 6 give a distance of 2, so the stage UI
            // opens after 0.6 s.
            int distance = Mathf.Abs( chapterDesc.chapter_id - ChapterDataManager.GetInstance().lastSelectBigChapterId );
            StartCoroutine( WaitToOpenSmallChapter( 0.2f * distance + 0.2f ) );
            
        } else {

            // Clicking the centred chapter loads the stage atlases, then opens CheckPointUI, which
            // calls back into CallbackShowCheckPointUI; the guide advances at once, before the
            // load finishes.
            CallbackShowUI callback = new CallbackShowUI( CallbackShowCheckPointUI );

            ListLoader listLoader = new ListLoader( ListLoader.LoadMode.SingleCoroutineMode );
            listLoader.Add( "TournamenUIAtlas", "ui/TournamenUIAtlas.unity3d" );
            listLoader.Add( "TournamentBgAtlas", "ui/TournamentBgAtlas.unity3d" );
            listLoader.ListFinished += ( bool finished ) =>
                {
                    commonDataManager.OpenFunctionUI( "CheckPointUI", null, callback, null, null, null );
                };
            listLoader.StartLoad ();
            GuideDataManager.GetInstance().ClickTriggerNextGuide();
        }
        }        
    }

    // 延时进行点击相应
    private IEnumerator WaitToOpenSmallChapter ( float waitTime ) {
        // Same atlas load and CheckPointUI opening as a click on the centred item, without the
        // guide step.
        yield return new WaitForSeconds ( waitTime );

        CallbackShowUI callback = new CallbackShowUI( CallbackShowCheckPointUI );

        ListLoader listLoader = new ListLoader( ListLoader.LoadMode.SingleCoroutineMode );
        listLoader.Add( "TournamenUIAtlas", "ui/TournamenUIAtlas.unity3d" );
        listLoader.Add( "TournamentBgAtlas", "ui/TournamentBgAtlas.unity3d" );
        listLoader.ListFinished += ( bool finished ) =>
            {
                commonDataManager.OpenFunctionUI( "CheckPointUI", null, callback, null, null, null );
            };
        listLoader.StartLoad ();
    }


    /// <summary>
    /// Makes the clicked chapter the selection so reopening this UI centres on it, hands its
    /// description to CheckPointUI, then tears this UI down.
    /// </summary>
    private void CallbackShowCheckPointUI ( Transform obj ) {
        ChapterItem chapterItem = currentSmallChapter.GetComponent<ChapterItem>();
        ChapterDataManager.GetInstance().lastSelectBigChapterId = chapterItem.GetChapterDesc().chapter_id;
        obj.GetComponent<CheckPointUI>().Init( chapterItem.GetChapterDesc() );
        // Hide calls DestroyChapterList again, and that second call returns early because the list
        // is already empty.
        DestroyChapterList();

        Hide();
    }
    #endregion

    /// <summary>
    /// Destroy only takes effect later in the frame, so the items are also detached from the grid
    /// at once and the list is cleared; an empty list returns without touching the grid.
    /// </summary>
    public void DestroyChapterList () {
        if ( chapterList.Count == 0 )
            return;

        for ( int i = 0; i < chapterList.Count; i++ ) {
            Destroy( chapterList[i].gameObject );
        }

        chapterGrid.transform.DetachChildren();
        chapterList.Clear();
    }
}

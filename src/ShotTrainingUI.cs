/*
 * Runs a two-stage shooting mini-game: a marker slides across a bar, and where the player stops
 * it, measured against a hit box sized from team strength, decides a miss, a rim shot or a clean
 * swish. Cross-class state lives in the ShotTrainingManager singleton: the goal count, stage and
 * difficulty flags, the chosen goalFlag and the accumulated goodsList. Update polls that manager's
 * one-shot flags to react to ball release, shot end and the reward reply. A round runs Start
 * button, then ReadyShot, then Shoting/SetGoalFlag, then OnBasketBallLeaveHand, then
 * OnShotFinished, then OnJudgeFinish after one second, ending in the next round, a stage prompt or
 * a reward request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShotTrainingUI : UIRootControl
{
	DataManager _dataManager;
	/// <summary>
	/// Used three ways: as the amount formatted into the lower-difficulty prompt, as the minimum
	/// diamond balance checked before setting isLowerDifficulty, and as the purchase amount
	/// reported to TalkingData when a reward succeeds.
	/// </summary>
	uint ReduceDifficultyNeedMoney = 200;//降低投篮难度需要的钻石

	public GameObject playerRole;                  //球员
	public GameObject basketBallOnRole;            //球员手上的篮球
	public GameObject basketBall;                  //篮球
	public GameObject basketBoard;                 //篮球板子
	public GameObject startCenterObj;              //篮球起点中心位置
	public GameObject hoopCenterObj;               //篮球终点中心位置

	Animation _animation;
	AnimationClip _currentAnimation;

	//投篮训练
	ShotTrainingManager shotManagerIns;
	Transform StartButton;                         //开始投篮按钮
	Transform ShotButton;                          //投篮按钮
	Transform ExitButton;                          //退出投篮按钮
	Transform AwardInfoButton;                     //奖励详情按钮

	Transform ShotRange;                           //投篮进度条
	Transform HitBox;                              //命中区域指示框
	Transform ActiveBallFlag;                      //进度标志

	UISprite shotRangeSprite;
	UISprite hitBoxSprite;
	TweenPosition ballFlagTweenPosition;

	Transform targetListTransform;                 //计数目标列表
	List<Transform> TargetList;                    //计数目标集合

	float teamStrength;                            //球队实力
	Transform[] shotResultArray;                   //投篮结果是否命中的提示

	string windowTitle = UnityHelp.GetTipsStringById(22022);                    //奖励信息弹框标题

	/// <summary>
	/// Subscribing Hide to OnUIPageHide lets the page manager close this page when it hides pages;
	/// Hide removes the subscription again. The sound bundles load in the background while the page
	/// is already visible.
	/// </summary>
	public void Show(object param = null)
	{
		UIPageManager.GetInstance().HideUiPages();//隐藏掉其它的非当前页面
		UIPageManager.GetInstance().OnUIPageHide += Hide;//页面隐藏后回调该当前页面

		MainWindowManager.GetInstance().noMainBtnPage = false;//备注弹出该页面后不隐藏Main按钮区域
		this.gameObject.SetActive(true);

		//加载音效
		StartCoroutine(LoadSoundEffect ());
	}

	/// <summary>
	/// The page destroys itself rather than deactivating, so every visit builds a fresh instance
	/// and runs Awake and Start again.
	/// </summary>
	public void Hide()
	{
		UIPageManager.GetInstance().OnUIPageHide -= Hide;//解除页面隐藏后回调事件

		MainWindowManager.GetInstance().noMainBtnPage = true;//备注关闭该页面后Main按钮区域恢复隐藏
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("ShotTrainingUIAtlas");
		Destroy(this.gameObject);
	}

	/// <summary>
	/// All child lookups use fixed hierarchy paths, so renaming a node in the prefab leaves a null
	/// here that only fails later when the field is used.
	/// </summary>
	void Awake()
	{
		_dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

		shotManagerIns = ShotTrainingManager.GetInstance();

		_animation = playerRole.GetComponent<Animation>();
		_currentAnimation = _animation.clip;

		StartButton = transform.Find ("ButtonList/Bt_Start");
		ShotButton = transform.Find ("ButtonList/Bt_Shot");
		ExitButton = transform.Find ("ButtonList/Bt_Exit");
		AwardInfoButton = transform.Find ("ButtonList/Bt_AwardInfo");
		ShotRange = transform.Find ("ShotRange");
		HitBox = transform.Find ("ShotRange/HitBox");
		ActiveBallFlag = transform.Find ("ShotRange/ActiveBallFlag");

		shotRangeSprite = ShotRange.GetComponent<UISprite> ();
		hitBoxSprite = HitBox.GetComponent<UISprite> ();
		ballFlagTweenPosition = ActiveBallFlag.GetComponent<TweenPosition> ();

		targetListTransform = transform.Find ("TargetList");
		TargetList = new List<Transform> ();

		// Team strength is read once per page instance; Start and every ReadyShot divide it by a
		// configured standard strength to size the hit box.
		teamStrength = RoleManager.getInstance().GetTeamStrength();

		// The array order matches goalFlag values (0 miss, 1 goal, 2 perfect) because
		// ShowShotResult indexes it directly with goalFlag.
		shotResultArray = new Transform[3];
		shotResultArray [0] = transform.Find ("ShotResult/Sp_Miss");
		shotResultArray [1] = transform.Find ("ShotResult/Sp_Goal") ;
		shotResultArray [2] = transform.Find ("ShotResult/Sp_Perfect") ;
	}

	// Use this for initialization
	void Start ()
	{
		AddAnimationEvent ();

		ShotButton.gameObject.SetActive (false);
		ExitButton.gameObject.SetActive (false);
		AwardInfoButton.gameObject.SetActive (false);

		ballFlagTweenPosition.enabled = false;
		// The bar is centred on x = 0, so half its width is the left end; with a 400-wide bar the
		// marker starts at -200.
		ActiveBallFlag.localPosition = new Vector3 (-shotRangeSprite.width/2.0f,0,0);

		SetTargetList (shotManagerIns.firstStageNum);
		
		// The hit box is the bar width scaled by team/standard strength, capped at 1. Example: bar
		// 400, team 300, standard 600 gives 0.5 and a 200-wide box; a stronger team gets the full
		// 400. The int cast truncates.
		float playerStrength = (float)StandardDataScript.GetInstance().GetShotGameInfoByIndex(1).standard_strength;
		float Stengthdifference = teamStrength / playerStrength;
		hitBoxSprite.width = (int)(shotRangeSprite.width * (Stengthdifference > 1 ? 1.0f : Stengthdifference));

	}

	/// <summary>
	/// Each flag is cleared before its handler runs, so one setting of a flag is handled exactly
	/// once.
	/// </summary>
	void Update ()
	{
		if (shotManagerIns.isBasketBallLeavedHand) {
			shotManagerIns.isBasketBallLeavedHand = false;
			OnBasketBallLeaveHand();
		}

		if (shotManagerIns.isShotFinished) {
			shotManagerIns.isShotFinished = false;
			OnShotFinished();
		}

		//请求游戏奖励回馈
		if (shotManagerIns.isOnGetReward) {
			shotManagerIns.isOnGetReward = false;
			// Closes the block layer that OnJudgeFinish or PromptBoxResponse opened just before
			// sending the reward request.
			_dataManager.CloseBlocklayer();
			if(shotManagerIns.OnGetRewardErrorId == 0){//游戏奖励获取成功
				if(shotManagerIns.goodsList.Count > 0){
					UnityHelp.ShowPromptBoxByGoods(this, 3, shotManagerIns.goodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE, windowTitle, 0);
					// The lower-difficulty purchase is reported only on a successful reply that
					// carries goods.
					if (shotManagerIns.isLowerDifficulty) {
						GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.ShotReDifficulty.ToString(), 1, ReduceDifficultyNeedMoney);
					}
					// Only the first entry with goods_id 30001 is reported as the shot reward; the
					// loop stops there.
					foreach(PromptGoodsInfoStruct item in shotManagerIns.goodsList){
						if(item.goods_id==30001){
							GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(item.goods_num, TalkingDataPlug.Reward.ShotTrainingReward);
							break;
						}
					}
				}else{
					UnityHelp.ShowNoteUIByMsg(this,UnityHelp.GetTipsStringById(22023));//"投篮训练未获得任何游戏奖励"
				}
			}else{		
				// Error id 1 is shown with the same "no reward" tip as an empty success; any other
				// id goes straight to the error display.
				short tipId = (short)shotManagerIns.OnGetRewardErrorId;
				if(tipId == 1){
					tipId = 22023;//"投篮训练未获得任何游戏奖励"
				}
				UnityHelp.ShowNoteUIByErrorID(this,tipId);
			}
		}

		if(DailyActivityManager.GetInstance().bFinishShowedUi){
			DailyActivityManager.GetInstance().bFinishShowedUi = false;
			Hide();
		}
	}

	/// <summary>
	/// Each of the four sound bundles is loaded only if its clip is missing, one after another,
	/// since each yield waits for the previous load.
	/// </summary>
	IEnumerator LoadSoundEffect () {
		if(!AssetsManager.GetInstance().IsExistAudioClip("sfx_dribble_2")){
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_dribble_2","sound/sfx_dribble_2.unity3d"));
		}

		if(!AssetsManager.GetInstance().IsExistAudioClip("sfx_rim")){
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_rim","sound/sfx_rim.unity3d"));
		}

		if(!AssetsManager.GetInstance().IsExistAudioClip("sfx_backboard")){
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_backboard","sound/sfx_backboard.unity3d"));
		}

		if(!AssetsManager.GetInstance().IsExistAudioClip("sfx_swish")){
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_swish","sound/sfx_swish.unity3d"));
		}
	}

	/// <summary>
	/// 插入动画事件
	/// </summary>
	void AddAnimationEvent ()
	{
		// These two events on the jump-shot clip drive the shot: ball release at 0.45 s, result
		// handling at 0.667 s.
		var animationEvent = new AnimationEvent ();
		animationEvent.functionName = "OnBasketBallLeaveHand";
		animationEvent.time = 0.45f;
		_animation ["b_jump_shot"].clip.AddEvent (animationEvent);

		var animationFinishedEvent = new AnimationEvent ();
		animationFinishedEvent.functionName = "OnShotFinished";
		animationFinishedEvent.time = 0.667f;
		_animation ["b_jump_shot"].clip.AddEvent (animationFinishedEvent);
	}
	
	/// <summary>
	/// 根据投篮计数目标数量生成一排计数框
	/// </summary>
	void SetTargetList(int targetMaxNum)
	{
		Transform targetModel = targetListTransform.Find("TargetModel");
		int newTargetNum = targetMaxNum - TargetList.Count;
		for (int i = 1; i <= newTargetNum; i++) {
			Transform target = Instantiate (targetModel) as Transform;
			target.parent = targetListTransform;
			target.name = "Target0" + (TargetList.Count + 1);

			Transform tempSprite = target.Find ("Sp_Num");
			tempSprite.GetComponent<DynamicLoadResources>().m_strSprite = "goal_num_" + (TargetList.Count + 1);
			
			target.localPosition = Vector3.zero;
			target.localRotation = Quaternion.Euler(Vector3.zero);
			target.localScale = new Vector3(0.8f, 0.8f, 0.8f);

			TargetList.Add(target);
		}
		
		foreach(Transform target in TargetList){
			target.gameObject.SetActive(true);
		}
		targetListTransform.GetComponent<UIGrid>().repositionNow = true;

		// The award-info button is reparented onto the last slot. targetMaxNum must be at least 1
		// and no larger than the slot count.
		AwardInfoButton.parent = TargetList [targetMaxNum - 1];
		AwardInfoButton.localPosition = TargetList [targetMaxNum - 1].localPosition;
		AwardInfoButton.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// 获取阶段奖励(第一阶段和第二阶段满班中奖励+满班奖励)
	/// </summary>
	void SetAwardGoodsList(ushort goleIndex, bool isExtraBonus = false)
	{
		ShotGameInfo tempRewardInfo = StandardDataScript.GetInstance().GetShotGameInfoByIndex(goleIndex);
		List<PromptGoodsInfoStruct> goodsList = UnityHelp.GetGoodsListFromString(isExtraBonus?tempRewardInfo.extra_bonus:tempRewardInfo.reward_item, '|', ',');
		
		foreach(PromptGoodsInfoStruct goodsItem in goodsList){
			bool NewIsRepeat = true;
			for(int i =0 ; i < shotManagerIns.goodsList.Count; i++){
				if( shotManagerIns.goodsList[i].goods_id == goodsItem.goods_id && 
				   shotManagerIns.goodsList[i].goods_type == goodsItem.goods_type ){
					// The matching entry is read out, its count raised, then written back into the
					// list.
					PromptGoodsInfoStruct tempInof = shotManagerIns.goodsList[i];
					tempInof.goods_num += goodsItem.goods_num;
					shotManagerIns.goodsList[i] = tempInof;	
					NewIsRepeat = false;
					break;
				}
			}
			
			if(NewIsRepeat){
				shotManagerIns.goodsList.Add(goodsItem);		
			}
		}
	}

	public override void ButtonClick (string btnName)
	{
		// Every button plays the click sound before dispatching on its name; unknown names do
		// nothing else.
		UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform,"sfx_button_1",false,false,false);
		switch (btnName) {
		case "Bt_Start":
			ReadyShot();
			break;
		case "Bt_Shot":
			Shoting();
			break;
		case "Bt_Exit":
			ExitShot();
			break;
		case "Bt_AwardInfo":
			ShowAwardInfo();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 开始投篮
	/// </summary>
	void ReadyShot()
	{
		StartButton.gameObject.SetActive (false);
		ShotButton.gameObject.SetActive (true);
		ExitButton.gameObject.SetActive (false);
		
		// The hit box is re-sized from the row for the next goal (goledCount + 1), so each
		// successive shot can have a different difficulty.
		float standard_strength = (float)StandardDataScript.GetInstance().GetShotGameInfoByIndex((ushort)(shotManagerIns.goledCount + 1)).standard_strength;
		float Stengthdifference = teamStrength / standard_strength;
		hitBoxSprite.width = (int)(shotRangeSprite.width * (Stengthdifference > 1 ? 1.0f : Stengthdifference));
		
		_currentAnimation = _animation ["b_dribble_right"].clip;
		_animation ["b_dribble_right"].time = 0;
		_animation.CrossFade("b_dribble_right",0.2f);

		basketBallOnRole.SetActive (true);
		basketBall.SetActive (false);
		Debug.Log ("球员运球,准备投篮！");

		UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_dribble_2", false, true, true);

		// Second stage with lowered difficulty keeps the box at least 30% of the bar (bar 400,
		// ratio 0.2 gives 120) and uses the first-stage duration. Without it, a ratio under 0.1
		// zeroes the box, so only a marker at exactly x = 0 still counts.
		if (shotManagerIns.isSecondStage) {
			if (shotManagerIns.isLowerDifficulty) {
				if(Stengthdifference < 0.3f){
					hitBoxSprite.width = (int)(shotRangeSprite.width * 0.3f);
				}
				ReStartBllFlag(shotManagerIns.firstSpeedTime);
			}else{
				if(Stengthdifference < 0.1f){
					hitBoxSprite.width = 0;
				}
				ReStartBllFlag(shotManagerIns.secondSpeedTime);
			}
		} else {
			ReStartBllFlag(shotManagerIns.firstSpeedTime);
		}	
	}

	/// <summary>
	/// 投篮
	/// </summary>
	void Shoting()
	{
		if (_currentAnimation.name == "b_dribble_right") {
			ballFlagTweenPosition.enabled = false;
			SetGoalFlag ();
			_currentAnimation = _animation ["b_jump_shot"].clip;
			_animation ["b_jump_shot"].time = 0;
			_animation.CrossFade("b_jump_shot",0.1f);
			Debug.Log ("球员投篮！");
		}

		// The dribble loop's AudioSource on the UI root is stopped and removed on every call,
		// whether or not a shot began.
		AudioSource[] audioSourceArr = NGUITools.GetRoot(gameObject).transform.GetComponents<AudioSource>();
		if (audioSourceArr != null) {
			for (int i =0; i < audioSourceArr.Length; i++) {
				if (audioSourceArr[i].clip.name == "sfx_dribble_2") {
					audioSourceArr[i].Stop();
					Destroy(audioSourceArr[i]);
				}
			}
		}
	}

	/// <summary>
	/// 退出投篮
	/// </summary>
	void ExitShot()
	{
		Debug.Log ("退出投篮训练！");
		TargetList.Clear ();
		shotManagerIns.goodsList.Clear ();
		shotManagerIns.isSecondStage = false;
		shotManagerIns.isLowerDifficulty = false;
		shotManagerIns.goledCount = 0;

		_dataManager.OpenFunctionUI ("DailyActivityUI", 2);
	}

	/// <summary>
	/// 显示奖励信息
	/// </summary>
	void ShowAwardInfo()
	{
		Debug.Log ("查看奖励信息！");

		List<PromptGoodsInfoStruct> goodsList = new List<PromptGoodsInfoStruct> ();
		
		ShotGameInfo currentRewardInfo = new ShotGameInfo();
		if (shotManagerIns.isSecondStage) {
			currentRewardInfo = StandardDataScript.GetInstance().GetShotGameInfoByIndex((ushort)shotManagerIns.secondStageNum);
		} else {
			currentRewardInfo = StandardDataScript.GetInstance().GetShotGameInfoByIndex((ushort)shotManagerIns.firstStageNum);
		}

		List<PromptGoodsInfoStruct> currentGoodsList = UnityHelp.GetGoodsListFromString(currentRewardInfo.extra_bonus, '|', ',');
		foreach(PromptGoodsInfoStruct goodsItem in currentGoodsList){
			goodsList.Add(goodsItem);
		}
		UnityHelp.ShowPromptBoxByGoods(this, 4, goodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE, UnityHelp.GetTipsStringById(22024), 0);
	}

	/// <summary>
	/// 重新开启进度条
	/// </summary>
	void ReStartBllFlag(float speedTime)
	{
		ballFlagTweenPosition.from = new Vector3 (-shotRangeSprite.width / 2.0f, 0, 0);
		ballFlagTweenPosition.to = new Vector3 (shotRangeSprite.width / 2.0f, 0, 0);

		EventDelegate.Add (ballFlagTweenPosition.onFinished, () => {
			OnBillFlagStop();
		});
		ballFlagTweenPosition.duration = speedTime;
		ballFlagTweenPosition.PlayForward ();
		ballFlagTweenPosition.ResetToBeginning ();
		ballFlagTweenPosition.enabled = true;
	}

	/// <summary>
	/// 进度条自动结束时候
	/// </summary>
	void OnBillFlagStop()
	{
		if (ActiveBallFlag.localPosition.x > 0f) {
			ballFlagTweenPosition.PlayReverse();
		} else {
			Debug.Log ("投篮时限结束，自动投篮！");
			Shoting();
		}
	}

	/// <summary>
	/// 判读点击投篮时，投篮标志所在位置是否命中：未命中0,板子上1,网篮2
	/// </summary>
	void SetGoalFlag()
	{
		float flagPosition = ActiveBallFlag.localPosition.x;
		float tempGoalRespond = hitBoxSprite.width/2.0f;
		if (flagPosition >= -tempGoalRespond && flagPosition <= tempGoalRespond) {
			if (flagPosition >= -15 && flagPosition <= 15) {
				shotManagerIns.goalFlag = 2;
			} else {
				shotManagerIns.goalFlag = 1;
			}
		} else {
			shotManagerIns.goalFlag = 0;
		}
	}

	/// <summary>
	/// 当篮球离开人体
	/// </summary>
	void OnBasketBallLeaveHand()
	{
		basketBall.SetActive (true);
		basketBallOnRole.SetActive (false);

		switch (shotManagerIns.goalFlag) {
		case 0:
			basketBall.GetComponent<ShotTrainingBall> ().OnShotBall (startCenterObj.transform.position, hoopCenterObj.transform.position + new Vector3 (Random.Range (-0.5f, -0.1f), Random.Range(0.05f, 1f), Random.Range (-0.05f, 0.25f)));
			break;
		case 1:
			basketBall.GetComponent<ShotTrainingBall> ().OnShotBall (startCenterObj.transform.position, hoopCenterObj.transform.position + new Vector3 (Random.Range(-0.04f,0.04f), Random.Range(0.05f, 0.10f), Random.Range(-0.04f,0.04f)));
			break;
		case 2:
			basketBall.GetComponent<ShotTrainingBall> ().OnShotBall (startCenterObj.transform.position, hoopCenterObj.transform.position);
			break;
		default:
			break;
		}

		Debug.Log ("篮球离手,开始播放篮球动作轨迹！");
	}
	
	/// <summary>
	/// 显示此次投篮信息
	/// </summary>
	void ShowShotResult(int index)
	{
		for (int i = 0; i < shotResultArray.Length; i++) {
			shotResultArray[i].gameObject.SetActive(false);

			shotResultArray[i].GetComponent<TweenScale>().ResetToBeginning();
			shotResultArray[i].GetComponent<TweenPosition>().ResetToBeginning();
			shotResultArray[i].GetComponent<TweenAlpha>().ResetToBeginning();

			shotResultArray[i].GetComponent<TweenScale>().enabled = true;
			shotResultArray[i].GetComponent<TweenPosition>().enabled = true;
			shotResultArray[i].GetComponent<TweenAlpha>().enabled = true;
		}

		shotResultArray [index].gameObject.SetActive(true);
	}

	/// <summary>
	/// 投篮结束
	/// </summary>
	void OnShotFinished()
	{
		Debug.Log("投篮结束,处理结果！");
		ShowShotResult (shotManagerIns.goalFlag);
		if (shotManagerIns.goalFlag > 0) {
			basketBoard.GetComponent<Animation>().CrossFade("Anim_Backboard_Shot");
			Invoke("ReSetBoardAnimation",2.0f);//2s 钟复位

			shotManagerIns.goledCount++;
			// goledCount can't pass the slot count, because OnJudgeFinish ends or extends the
			// stage once they are equal.
			TargetList [shotManagerIns.goledCount - 1].Find ("Sp_GoalIcon").gameObject.SetActive (true);
			Debug.Log ("投篮进球了！已连续投入" + shotManagerIns.goledCount + "球。");

			SetAwardGoodsList ((ushort)shotManagerIns.goledCount);
		}

		switch (shotManagerIns.goalFlag) {
		case 0:
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_backboard", false);
			break;
		case 1:
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_rim", false);
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_swish", false);
			break;
		case 2:
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_swish", false);
			break;
		default:
			break;
		}

		Invoke ("OnJudgeFinish", 1);
	}

	/// <summary>
	/// 判断是否结束第一阶段或者是第二阶段结束
	/// </summary>
	void OnJudgeFinish()
	{
		if (shotManagerIns.goalFlag > 0) {
			if(shotManagerIns.goledCount == TargetList.Count){
				if(!shotManagerIns.isSecondStage){
					UnityHelp.ShowPromptBoxByMsg(this, 1, UnityHelp.GetTipsStringById(22025), transform,
					                             PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE, -1, -1, UnityHelp.GetTipsStringById(22026),UnityHelp.GetTipsStringById(22027),UnityHelp.GetTipsStringById(22028));
				}
				else{
					SetAwardGoodsList((ushort)shotManagerIns.firstStageNum, true);
					SetAwardGoodsList((ushort)shotManagerIns.secondStageNum, true);
					_dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1, 100);
					shotManagerIns.SendGetRewardInfo((uint)shotManagerIns.goledCount, 1, (byte)(shotManagerIns.isLowerDifficulty?1:0));
					StartButton.gameObject.SetActive (false);
					ShotButton.gameObject.SetActive (false);
					ExitButton.gameObject.SetActive (true);
				}
			}
			else{
				StartButton.gameObject.SetActive (true);
				ShotButton.gameObject.SetActive (false);
				ExitButton.gameObject.SetActive (false);
			}
		} else {
			Debug.Log ("篮球未进，投篮训练结束！");
			_dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1, 100);
			shotManagerIns.SendGetRewardInfo((uint)shotManagerIns.goledCount, 0, (byte)(shotManagerIns.isLowerDifficulty?1:0));
			StartButton.gameObject.SetActive (false);
			ShotButton.gameObject.SetActive (false);
			ExitButton.gameObject.SetActive (true);
		}
	}
	
	/// <summary>
	/// 篮板复位动画
	/// </summary>
	public void ReSetBoardAnimation()
	{
		basketBoard.GetComponent<Animation> ().CrossFade ("Anim_Backboard_Stand");
	}
	
	/// <summary>
	/// 提示框返回处理
	/// </summary>
	public override void PromptBoxResponse (short msgTag, PROMPTBOXTAG resultTag)
	{
		if (msgTag == 1) {//选择领取奖励还是继续第二阶段
			if(resultTag == PROMPTBOXTAG.CANCLE){//选择领取奖励
				Debug.Log("当前为第一阶段结束，领取奖励结束投篮！");
				SetAwardGoodsList((ushort)shotManagerIns.firstStageNum, true);
				_dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1, 100);
				shotManagerIns.SendGetRewardInfo((uint)shotManagerIns.goledCount, 1, (byte)(shotManagerIns.isLowerDifficulty?1:0));
				
				StartButton.gameObject.SetActive (false);
				ShotButton.gameObject.SetActive (false);
				ExitButton.gameObject.SetActive (true);
			}
			else if(resultTag == PROMPTBOXTAG.DETERMINE){//选择继续，弹出是否消耗钻石降低难度的提示
				UnityHelp.ShowPromptBoxByMsg(this, 2, string.Format(UnityHelp.GetTipsStringById(22029),ReduceDifficultyNeedMoney.ToString()), transform,
				                             PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE, -1, -1, UnityHelp.GetTipsStringById(22030),UnityHelp.GetTipsStringById(22031),UnityHelp.GetTipsStringById(22032));
			}
		}
		else if (msgTag == 2) {//选择是否降低难度的处理
			if(resultTag == PROMPTBOXTAG.CANCLE){//不消耗钻石直接进入第二阶段
				shotManagerIns.isSecondStage = true;
				// goledCount is not reset, so the second stage keeps counting from the first-stage
				// total and ends when it reaches secondStageNum.
				SetTargetList (shotManagerIns.secondStageNum);

				StartButton.gameObject.SetActive (true);
				ShotButton.gameObject.SetActive (false);
				ExitButton.gameObject.SetActive (false);
			}
			else if(resultTag == PROMPTBOXTAG.DETERMINE){//消耗钻石进入第二阶段
				// With too few diamonds the player still enters the second stage, just at normal
				// difficulty.
				if(RoleManager.getInstance().GetPlayerDiamond() < ReduceDifficultyNeedMoney){
					UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(22033), null, 2.0f);//"钻石不足，无法降低难度"
					shotManagerIns.isLowerDifficulty = false;
				}
				else{
					shotManagerIns.isLowerDifficulty = true;
				}
				shotManagerIns.isSecondStage = true;
				SetTargetList (shotManagerIns.secondStageNum);
				
				StartButton.gameObject.SetActive (true);
				ShotButton.gameObject.SetActive (false);
				ExitButton.gameObject.SetActive (false);
			}
		}
	}
}

/*
 * Drives one activity panel inside the daily activity page. It caches its background, a character
 * figure with a dialogue bubble, two buttons and a rule popup, and fills the button and dialogue
 * labels from tip strings. When the host page selects this panel, it starts InitActivityData,
 * which sets the opening line and then runs UIFadeInAnimation. That coroutine first snaps
 * everything to hidden start positions through InitAnimation, then tweens the background fill from
 * 0 to 1, and the fill's completion callback slides the figure and buttons in. ButtonClick handles
 * clicks on the figure, the rule button, the rule close button and the start button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyActivity08 : UIRootControl 
{
	private DailyActivityManager dailyActivtyManagerIns;
	/// <summary>
	/// Lines the figure says when tapped; Start fills it with four tip strings, so it is empty
	/// until Start has run.
	/// </summary>
	private List<string> anXiDialogueList;
	private Transform anXidialogueLabel;
	
	private Transform Rule;

	private UISprite bgSprite;
	private Transform anXiTransform;

	private Transform BtnRuleAward;
	private Transform BtnBeginChallenge;

	private Transform RuleTitle;

	private DataManager _dataManager;

	void Awake()
	{
		// Looks up the scene object named _SceneManager by name; the start button later asks its
		// DataManager to open BingoUI.
		_dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		dailyActivtyManagerIns = DailyActivityManager.GetInstance();

		anXiDialogueList = new List<string>();

		bgSprite = transform.FindChild("Sp_Bg").GetComponent<UISprite>();
		anXiTransform = transform.FindChild("View/Sp_AnXiJiaoLian");
		anXidialogueLabel = anXiTransform.FindChild("Sp_DialogueBox/Lb_Dialogue");

		BtnRuleAward = transform.FindChild("View/Bt_ChallengeRule");
		BtnBeginChallenge = transform.FindChild("View/Bt_StartChallenge");

		Rule = transform.Find("Rule");
		RuleTitle = Rule.Find("Lb_Title");

		// Both button captions are set once here from tip string ids; the rule button shares id
		// 2142 with the coloured heading line of the rule text.
		BtnRuleAward.FindChild("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2142);
		BtnBeginChallenge.FindChild("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22036);
	}

	void Start () 
	{
		anXiDialogueList.Add(UnityHelp.GetTipsStringById(2150));
		anXiDialogueList.Add(UnityHelp.GetTipsStringById(2151));
		anXiDialogueList.Add(UnityHelp.GetTipsStringById(2161));
		anXiDialogueList.Add(UnityHelp.GetTipsStringById(2162));
	}

	void Update () 
	{
	
	}

	public IEnumerator InitActivityData()
	{
		// A TypewriterEffect is added if the label has none, so the toggle below always has a
		// component to work on.
		TypewriterEffect typewriterContributionEffect = anXidialogueLabel.GetComponent<TypewriterEffect>();
		if(typewriterContributionEffect == null)
		{
			typewriterContributionEffect = anXidialogueLabel.gameObject.AddComponent<TypewriterEffect>();
		}
		
		// The effect is switched off while the text changes and on again afterwards, so it is
		// re-enabled only once the label already holds the new line.
		typewriterContributionEffect.enabled = false;
		anXidialogueLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2151);
		typewriterContributionEffect.enabled = true;

		// Only waits for the setup to start the background tween; the tween keeps running for its
		// 0.3 s after this coroutine ends.
		yield return StartCoroutine(UIFadeInAnimation());
	}

	private void SetRandomDialogue()
	{
		// Random.Range with int arguments excludes the upper bound, so with four lines index is 0
		// to 3; the list must already have been filled by Start.
		int index = Random.Range(0, anXiDialogueList.Count);

		TypewriterEffect typewriterContributionEffect = anXidialogueLabel.GetComponent<TypewriterEffect>();
		if(typewriterContributionEffect == null)
		{
			typewriterContributionEffect = anXidialogueLabel.gameObject.AddComponent<TypewriterEffect>();
		}

		typewriterContributionEffect.enabled = false;
		anXidialogueLabel.GetComponent<UILabel>().text = anXiDialogueList[index];
		typewriterContributionEffect.enabled = true;
	}

	/// <summary>
	/// Each case plays its click sound on the UI root before acting; names not listed reach default
	/// and do nothing.
	/// </summary>
	public override void ButtonClick(string btnName)
	{
		switch (btnName)
		{
		case "Sp_AnXiJiaoLian":
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_girl_ymd", false, false, false);
			SetRandomDialogue();
			break;
		case "Bt_ChallengeRule":
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);
			Rule.gameObject.SetActive(true);
			// The rule text is rebuilt every time the popup opens.
			setRuleDsc();
			break;
		case "Bt_StartChallenge":
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);
			_dataManager.OpenFunctionUI("BingoUI");
			break;
		case "Bt_CloseRule":
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);
			Rule.gameObject.SetActive(false);
			break;
		default:
			break;
		}
	}

	private void setRuleDsc()
	{
		RuleTitle.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2141);

		// Reuses the description label from an earlier opening; only on the first opening is it
		// cloned from the template Rule/itemDsc, placed under DscView and renamed, because a clone
		// otherwise carries the (Clone) suffix and this lookup would miss it next time.
		Transform itemDsc = Rule.FindChild("DscView/itemDsc");
		if(itemDsc == null)
		{
			itemDsc = Instantiate(Rule.FindChild("itemDsc")) as Transform;
			itemDsc.parent = Rule.FindChild("DscView");
			itemDsc.name = "itemDsc";
			// Setting parent keeps the clone's world transform, so scale and local position are
			// set afterwards: unit scale and 120 units left of the view's origin.
			itemDsc.localScale = Vector3.one;
			itemDsc.gameObject.SetActive(true);
			itemDsc.localPosition = new Vector3(-120,0,0); 
		}

		UILabel itemDscLbl = itemDsc.GetComponent<UILabel>();
		// NGUI colour tags: [ac592c] colours the heading line and [-] ends that colour; the four
		// body strings sit in one [000000] black block, separated by blank lines.
		string text = "[ac592c]" + UnityHelp.GetTipsStringById(2142) + "[-]" + "\n\n";
		text += "[000000]" + UnityHelp.GetTipsStringById(2138) + "\n\n";
		text += UnityHelp.GetTipsStringById(2139) + "\n\n";
		text += UnityHelp.GetTipsStringById(2140) + "\n\n";
		text += UnityHelp.GetTipsStringById(2266) + "[-]";
		itemDscLbl.text = text; 
		// The collider follows the new text size and the scroll view is reset, so a longer or
		// shorter rule text starts from the view's beginning.
		itemDscLbl.ResizeCollider();
		
		Rule.FindChild("DscView").GetComponent<UIScrollView>().ResetPosition();
}

	/// <summary>
	/// 初始化动画相关
	/// </summary>
	/// <returns>The animation.</returns>
	private IEnumerator InitAnimation()
	{
		// Puts every animated element into the state that OnBgFillComplete tweens from: background
		// fill 0, figure and buttons hidden at their start positions, bubble transparent. These
		// positions must match the tween from values there or the elements jump when they appear.
		bgSprite.fillAmount = 0;

		anXiTransform.gameObject.SetActive(false);
		BtnRuleAward.gameObject.SetActive(false);
		BtnBeginChallenge.gameObject.SetActive(false);

		anXiTransform.localPosition = new Vector3(-230, -420, 0);
		anXiTransform.FindChild("Sp_DialogueBox").GetComponent<UISprite>().alpha = 0;

		BtnRuleAward.localPosition = new Vector3(210,265,0);
		BtnBeginChallenge.localPosition = new Vector3(195,-285,0);

		// The short wait lets the reset state take effect before UIFadeInAnimation starts the
		// background tween.
		yield return new WaitForSeconds(0.05f);
	}
	
	private IEnumerator UIFadeInAnimation()
	{
		yield return StartCoroutine(InitAnimation());

		// iTween drives a value from 0 to 1 over 0.3 s, calling UpdateBgFillAmount on this object
		// each step and OnBgFillComplete with true at the end; both are found by name, so renaming
		// those methods stops the animation.
		iTween.ValueTo(bgSprite.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f,
		                                                        "onupdate", "UpdateBgFillAmount", 
		                                                        "onupdatetarget", this.gameObject,
		                                             "oncomplete", "OnBgFillComplete", 
		                                             "oncompleteparams", true,
		                                             "oncompletetarget", this.gameObject));
	}

	void UpdateBgFillAmount(float value)
	{
		bgSprite.fillAmount = value;
	}
	
	/// <summary>
	/// Each element is activated and its tween is reset and played forward, so the sequence replays
	/// from the start on every showing. Timed from this call, the figure rises 380 units, from y
	/// -420 to -40, between 0.1 s and 0.3 s. The bubble fades in between 0.2 s and 0.35 s, and the
	/// buttons move 105 and 153 units between 0.2 s and 0.4 s.
	/// </summary>
	void OnBgFillComplete(bool bret = true)
	{
		anXiTransform.gameObject.SetActive(true);
		TweenPosition trans = anXiTransform.GetComponent<TweenPosition>();
		trans.from = new Vector3(-230, -420, 0);
		trans.to = new Vector3(-230, -40, 0);
		trans.delay = 0.1f;
		trans.duration = 0.2f;
		trans.ResetToBeginning();
		trans.PlayForward();

		TweenAlpha dialogueAlpha = anXiTransform.FindChild("Sp_DialogueBox").GetComponent<TweenAlpha>();
		dialogueAlpha.from = 0;
		dialogueAlpha.to = 1;
		dialogueAlpha.delay = 0.2f;
		dialogueAlpha.duration = 0.15f;
		dialogueAlpha.ResetToBeginning();
		dialogueAlpha.PlayForward();


		BtnRuleAward.gameObject.SetActive(true);
		TweenPosition BtnRuleAwardPos = BtnRuleAward.GetComponent<TweenPosition>();
		BtnRuleAwardPos.from = new Vector3(210,265,0);
		BtnRuleAwardPos.to = new Vector3(210,160,0);
		BtnRuleAwardPos.delay = 0.2f;
		BtnRuleAwardPos.duration = 0.2f;
		BtnRuleAwardPos.ResetToBeginning();
		BtnRuleAwardPos.PlayForward();

		BtnBeginChallenge.gameObject.SetActive(true);
		TweenPosition BtnBeginChallengePos = BtnBeginChallenge.GetComponent<TweenPosition>();
		BtnBeginChallengePos.from = new Vector3(195,-285,0);
		BtnBeginChallengePos.to = new Vector3(195,-132,0);
		BtnBeginChallengePos.delay = 0.2f;
		BtnBeginChallengePos.duration = 0.2f;
		BtnBeginChallengePos.ResetToBeginning();
		BtnBeginChallengePos.PlayForward();
	}
	/// <summary>
	/// Only hides the figure and buttons; the background fill stays as it was until the next
	/// InitAnimation sets it back to 0.
	/// </summary>
	public void Hide()
	{
			anXiTransform.gameObject.SetActive(false);
			BtnRuleAward.gameObject.SetActive(false);
			BtnBeginChallenge.gameObject.SetActive(false);
	}
}

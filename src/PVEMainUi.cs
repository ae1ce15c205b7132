/*
 * Connects the PVE screen's buttons to the player. Init looks up the attack and defense button
 * groups and the objects tagged Player and AIPlayer. setBtnState swaps which group is visible, and
 * ButtonClick forwards a button name to the player's PlayerContorl. Init must run before the other
 * two, because they use the fields it fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVEMainUi : UIRootControl {

	private Transform AttackButtons;
	private Transform DefenseButtons;
	private PlayerContorl MainPlayerAnimaContorl;
	private Transform AiPlayerTran;

	private static Dictionary<string, int> dic;
	// Use this for initialization
	void Start () 
	{

	}

	public void Init()
	{
		AttackButtons = transform.Find("Camera/Anchor/AttackButtons");
		DefenseButtons = transform.Find("Camera/Anchor/DefenseButtons");
		MainPlayerAnimaContorl = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerContorl>();
		AiPlayerTran = GameObject.FindGameObjectWithTag ("AIPlayer").transform;
		AttackButtons.gameObject.SetActive (true);
		DefenseButtons.gameObject.SetActive (false);
	}
	//1攻击模式， 2 防守模式
	public void setBtnState(int type)
	{
		// Only 1 shows attack and hides defense, and only 2 does the reverse; any other value
		// leaves both groups as they are.
		if (type == 1) {
			AttackButtons.gameObject.SetActive (true);
			DefenseButtons.gameObject.SetActive (false);
		} else if (type == 2) {
			AttackButtons.gameObject.SetActive (false);
			DefenseButtons.gameObject.SetActive (true);
		}
	}

	public override void ButtonClick (string btnName)
	{
		// Button names not listed are ignored.
		switch (btnName) 
		{
			case "Btn_Break":
				MainPlayerAnimaContorl.CossOver();
				break;
			case"Btn_QTE":
				MainPlayerAnimaContorl.QteBtn();
				break;
			case"Btn_Shoot":
				MainPlayerAnimaContorl.Attact();
				break;
			case"Btn_Defend":
				MainPlayerAnimaContorl.Defend_Btn();
				break;
			case"Btn_Jump":
				MainPlayerAnimaContorl.Jump_Btn();
				break;
			case"Btn_Steal":
				MainPlayerAnimaContorl.Steal();
				break;
		}
	}

	void SetMusic()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}


}

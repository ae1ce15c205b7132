/*
 * Sets the shared training manager's isBasketBallLeavedHand flag when OnBasketBallLeaveHand runs;
 * RequireComponent ensures an Animation component is on the object.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))] 

public class ShotTrainingRole : MonoBehaviour 
{
	private ShotTrainingManager shotManagerIns;

	// Random 身体模型;
	private string[] roleBodyList;

	// Use this for initialization
	void Awake () 
	{
		shotManagerIns = ShotTrainingManager.GetInstance();
	}

	void Start()
	{

	}

	#region 回调

	/// <summary>
	/// 篮球离开手回调
	/// </summary>
	private void OnBasketBallLeaveHand()
	{
		shotManagerIns.isBasketBallLeavedHand = true;
	}
	
	private void OnShotFinished()
	{

	}
	#endregion
}

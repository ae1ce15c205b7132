/*
 * Moves the training basketball along a three-point iTween path to the hoop while physics is
 * switched off and trail effects are shown. When the move ends, OnShotBallFinished hides the
 * effects, restores physics and sets the shared manager's isShotFinished flag.
 */
using UnityEngine;
using System.Collections;

public class ShotTrainingBall : MonoBehaviour 
{
	private ShotTrainingManager shotManagerIns;
	
	// Ball;
	private GameObject FX_Ball_Trail_Fire;
	private GameObject FX_Ball_Trail;

	Vector3[] paths = new Vector3[3];
	// Use this for initialization
	void Awake () 
	{
		shotManagerIns = ShotTrainingManager.GetInstance();

		FX_Ball_Trail_Fire = transform.Find("BasketBall/FX_Ball_Trail_Fire").gameObject;
		FX_Ball_Trail = transform.Find("BasketBall/FX_Ball_Trail").gameObject;
	}

	/// <summary>
	/// 篮球投篮运动
	/// </summary>
	public void OnShotBall(Vector3 startPosition, Vector3 hoopPosition)
	{
		//篮球投篮运动的时候关闭重力,­避免在运动轨迹中,­与其他碰撞体碰撞,­影响轨迹
		SetBallGravity(false);
		SetBallEffectVisible(true);
		
		transform.position = startPosition;

		Hashtable hashTable = new Hashtable();

		paths[0] = startPosition;
		// The middle point lies halfway between start and hoop horizontally and 0.5 above the
		// start: a start of (0,1,0) and a hoop at (4,3,2) give (2,1.5,1).
		paths[1] = new Vector3((hoopPosition.x + startPosition.x) / 2f, startPosition.y + 0.5f, (hoopPosition.z + startPosition.z) / 2f);
		paths[2] = hoopPosition;

		hashTable.Add("time",0.67f);
		hashTable.Add("path",paths);
		hashTable.Add("easeType",iTween.EaseType.linear);
		// OnShotBallFinished is called by name after the 0.67 s linear move.
		hashTable.Add("oncomplete","OnShotBallFinished");
		hashTable.Add("completetarget",this.gameObject);
		iTween.MoveTo(this.gameObject,hashTable);
	}

	public void OnShotBallFinished()
	{
		SetBallEffectVisible(false);
		SetBallGravity(true);
		shotManagerIns.isShotFinished = true;
	}

	/// <summary>
	/// 设置篮球特效是否可视
	/// </summary>
	/// <param name="isVisible">If set to <c>true</c> is visible.</param>
	public void SetBallEffectVisible(bool isVisible)
	{
		FX_Ball_Trail_Fire.SetActive(isVisible);
		FX_Ball_Trail.SetActive(isVisible);
	}

	/// <summary>
	/// 设置篮球重力
	/// </summary>
	/// <param name="isUseGravity">If set to <c>true</c> is use gravity.</param>
	public void SetBallGravity(bool isUseGravity)
	{
		// Without gravity the body is kinematic and its sphere collider is off, so only the path
		// moves it; with gravity it falls and collides normally.
		rigidbody.useGravity = isUseGravity;
		rigidbody.isKinematic = !isUseGravity;
		GetComponent<SphereCollider>().enabled = isUseGravity;
	}
}

/*
 * Plays the backboard's own animation and raises the static OnCamreaShake event when a collider
 * carrying a Ball component enters its trigger; all other colliders are ignored.
 */
using UnityEngine;

/// <summary>
/// 篮板：篮球撞到篮板时播放篮板晃动动画，并发出相机震动事件（PveCamera 监听）。
/// </summary>
public class BackBoardAnim : MonoBehaviour 
{
	//委托代理
	public delegate void CamreaShake ( );
	public static event CamreaShake OnCamreaShake;

	void OnTriggerEnter(Collider other)
	{
		// 只有篮球撞板才晃动
		if (other.GetComponent<Ball>() == null)
		{
			return;
		}
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play();
		}
		if (OnCamreaShake != null)
		{
			OnCamreaShake();
		}
	}
}

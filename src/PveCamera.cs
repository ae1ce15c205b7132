/*
 * Moves the match camera in LateUpdate, after objects have moved for the frame. A shake raised by
 * BackBoardAnim's static event takes priority for one frame. Otherwise, while the ball is above
 * height 4 the camera only turns toward it. Below that height it picks a near, middle or far mode
 * from the player's z position, and each mode eases pitch, field of view and position toward its
 * targets by a fraction of the gap each frame.
 */
using UnityEngine;

public class PveCamera : MonoBehaviour {
	public AudioSource _audio;

	private GameObject _operObj;
	private GameObject _ball;


	public enum CameraStyle
	{
		CameraNear,
		CameraMiddle,
		CameraFar,
		CameraMax
	}
	/// <summary>
	/// Set by the backboard event handler and cleared in LateUpdate once the shake starts.
	/// </summary>
	public bool IsCameraShake = false;

	// Use this for initialization
	void Start () 
	{
		_operObj = GameObject.FindGameObjectWithTag ("Player");
		// Start returns early if the player or the ball is missing, and in that case the shake
		// handler is never subscribed.
		if (_operObj == null) 
		{
			Debug.LogError("未找到游戏对象！！！！");
			return;
		}

		if(_audio != null)
		{
			Debug.Log("音乐开始播放！！！！");
			_audio.Play();
		}

		_ball = GameObject.FindGameObjectWithTag("ball");
		if (_ball == null) 
		{
			Debug.LogError("未找到游戏篮球对象！！！！");
			return;
		}


		//篮球撞附板震动事件
		BackBoardAnim.OnCamreaShake += OnCamreaShake;

	}

	void OnCamreaShake()
	{
		IsCameraShake = true;
	}

	void OnDestroy()
	{
		// The event is static, so the handler must be removed here, or the event keeps a reference
		// to this destroyed component.
		BackBoardAnim.OnCamreaShake -= OnCamreaShake;
	}
	/// <summary>
	/// 获取相机跟踪方式
	/// </summary>
	/// <returns>The cur camera sytle.</returns>
	CameraStyle GetCurCameraSytle()
	{
		// z above 6 gives far, 3.2 to 6 inclusive gives middle, and anything lower gives near;
		// e.g. z = 4.5 gives middle.
		float z = _operObj.transform.position.z;
		if(z > 6.0f)
		{
			return CameraStyle.CameraFar;
		}
		else if(z >= 3.2f && z <= 6.0f)
		{
			return CameraStyle.CameraMiddle;
		}
		else 
		{
			return CameraStyle.CameraNear;
		}
	}

	// Update is called once per frame
	void LateUpdate () 
	{
		if (IsCameraShake) 
		{
			// Shakes the rotation by up to 2 degrees around z for 0.8 seconds and skips the follow
			// logic for this frame.
			iTween.ShakeRotation(this.gameObject, new Vector3(0f, 0f, 2f), 0.8f);
			IsCameraShake = false;
			return;
		}

		float y = _ball.transform.position.y;
		//监听篮球状态
		if(y > 4.0f)
		{
			OnListenBallState();
		}
		else
		{

			CameraStyle curStyle = GetCurCameraSytle();
			switch(curStyle)
			{
			case CameraStyle.CameraNear:
				OnCameraNear();
				break;
			case CameraStyle.CameraMiddle:
				OnCameraMiddle();
				break;
			case CameraStyle.CameraFar:
				OnCameraFar();
				break;
			default:
				break; 
			}
		}
		
	}

	/// <summary>
	/// 相机近模式
	/// </summary>
	void OnCameraNear()
	{
		Debug.Log ("相机近模式");

		if (this.transform.localEulerAngles.x != 20f)
		{
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(20f, 180f, 0f), Time.deltaTime);
		}
		
		if (Camera.main.fieldOfView != 35.0f)
		{
			// Lerping by deltaTime * 0.8 closes part of the gap each frame; at 50 fps, deltaTime
			// is 0.02, so each frame closes 1.6% of it.
			Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 35.0f, Time.deltaTime * 0.8f);
		}
		//Role与相机的
		Vector3 rolePos = this.transform.position;
		Vector3 curTargetPos;

		// The target x follows the player but is clamped to [-3.2, 3.2]; e.g. player x = 5 gives
		// the target (3.2, 5, 11.6).
		if(_operObj.transform.position.x < - 3.2f)
		{
			curTargetPos = new Vector3(-3.2f, 5f, 11.6f);
		}
		else if(_operObj.transform.position.x > 3.2f)
		{
			curTargetPos = new Vector3(3.2f, 5f, 11.6f);
		}
		else
		{
			curTargetPos = new Vector3(_operObj.transform.position.x, 5f, 11.6f);
		}
		float distance = Vector3.Distance(curTargetPos, rolePos);
		// Moving distance * deltaTime along the direction covers that fraction of the gap each
		// frame: with distance 2 and deltaTime 0.02, the camera moves 0.04.
		this.transform.position = rolePos + (curTargetPos - rolePos).normalized * (distance * Time.deltaTime);

	}

	/// <summary>
	/// 相机中模式
	/// </summary>
	void OnCameraMiddle()
	{
		Debug.Log ("相机中模式");

		// At exactly z = 6 the pitch and field-of-view targets are 13 and 40; below 6, both grow
		// with the distance from 6.
		if (_operObj.transform.position.z == 6.0f) 
		{
			if (this.transform.localEulerAngles.x != 13f)
			{
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(13f, 180f, 0f), Time.deltaTime);
			}
			if (Camera.main.fieldOfView != 40f)
			{
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 40f, Time.deltaTime * 0.8f);
			}
		}

		if (_operObj.transform.position.z >= 3.2f && _operObj.transform.position.z < 6.0f) 
		{
			// z here is the distance below 6, so a player at z = 4 gives pitch 15 and field of
			// view 37, and at z = 3.2 they reach 15.8 and 37.8.
			float z = 6.0f - _operObj.transform.position.z;
			if (this.transform.localEulerAngles.x != 13f + System.Math.Abs(z))
			{
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(13f + System.Math.Abs(z), 180f, 0f), Time.deltaTime * 0.8f);
			}
			
			if (Camera.main.fieldOfView != 35f + System.Math.Abs(z))
			{
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 35f + System.Math.Abs(z), Time.deltaTime * 0.8f);
			}
		}

		//Role与相机的
		Vector3 rolePos = this.transform.position;
		Vector3 curTargetPos;
		// The target is at height 4 and 7.85 further along z than the player, with x clamped to
		// [-4, 4].
		if (_operObj.transform.position.x < -4.0f)
		{
			curTargetPos = new Vector3(-4f, 4f, _operObj.transform.position.z + 7.85f);
		}
		else if (_operObj.transform.position.x > 4.0f)
		{
			curTargetPos = new Vector3(4f, 4f, _operObj.transform.position.z + 7.85f);
		}
		else
		{
			curTargetPos = new Vector3(_operObj.transform.position.x, 4f, _operObj.transform.position.z + 7.85f);
		}
		
		float distance = Vector3.Distance(curTargetPos, rolePos);
		this.transform.position = rolePos + (curTargetPos - rolePos).normalized * (distance * Time.deltaTime);
	}

	/// <summary>
	/// 相机远模式
	/// </summary>
	void OnCameraFar()
	{
		Debug.Log ("相机远镜头模式！！！！   " + Time.deltaTime);
		
		if (this.transform.localEulerAngles.x != 10f)
		{
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(10f, 180f, 0f), Time.deltaTime);
		}

		if (Camera.main.fieldOfView != 40f)
		{
			Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 40f, Time.deltaTime * 0.8f);
		}

		//Role与相机的
		Vector3 rolePos = this.transform.position;
		Vector3 curTargetPos;
		if (_operObj.transform.position.x < -4.0f)
		{
			curTargetPos = new Vector3(-4f, 3f, _operObj.transform.position.z + 7f);
		}
		else if (_operObj.transform.position.x > 4.0f)
		{
			curTargetPos = new Vector3(4f, 3f, _operObj.transform.position.z + 7f);
		}
		else
		{
			curTargetPos = new Vector3(_operObj.transform.position.x, 3f, _operObj.transform.position.z + 7f);
		}

		float distance = Vector3.Distance(curTargetPos, rolePos);
		this.transform.position = rolePos + (curTargetPos - rolePos).normalized * (distance * Time.deltaTime);
	}

	/// <summary>
	/// 监听篮球状态事件
	/// </summary>
	void OnListenBallState()
	{
		// The aim point keeps the ball's x and z but divides its height by 2.5; e.g. a ball at y =
		// 5 gives 2.
		Vector3 ballTagetPos = new Vector3(_ball.transform.position.x, _ball.transform.position.y / 2.5f, _ball.transform.position.z);
		Vector3 curPos = this.transform.position;
		// Only the view turns and the position stays unchanged; this point lies on the line from
		// the camera to the aim point, so the camera faces the aim point itself.
		Vector3 targetPos = curPos + (ballTagetPos - curPos).normalized * (Vector3.Distance(ballTagetPos, curPos) * Time.deltaTime * 0.5f);
		this.transform.LookAt(targetPos);
	}
}

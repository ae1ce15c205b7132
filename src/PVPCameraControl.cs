/*
 * Moves and tilts the camera to a shot chosen by the last style reported through
 * Player.OnCamreaControl, which Start subscribes SetCameraStyle to. SetCameraStyle stores the
 * style and an optional target transform, and LateUpdate reads them every frame and runs the
 * matching routine. The jump, dribble and pass routines each ease rotation toward Euler(29.5, 135,
 * 0), field of view toward 9 and position toward a point. The dunk routine shakes the camera
 * instead, and shot reuses the pass routine.
 */
using UnityEngine;

public class PVPCameraControl : MonoBehaviour 
{
	private CameraAnimEnum _cameraanim;

	void Start()
	{
		Player.OnCamreaControl+=SetCameraStyle;
	}

	void LateUpdate ()
	{
		switch (GetCurCameraSytle())
		{
		case CameraAnimEnum.eCameraAnimEnum_JumpBall:

			OnJumpBall();

			break;

		case CameraAnimEnum.eCameraAnimEnum_DribbleBall:

			OnDibbleBall();

			break;

		case CameraAnimEnum.eCameraAnimEnum_PassBall:

			OnPassBall();
			
			break;

		case CameraAnimEnum.eCameraAnimEnum_ShotBall:

			OnPassBall();
			
			break;
		case CameraAnimEnum.eCameraAnimEnum_DunkBall:
			
			OnDunkBall();
			
			break;

		default:
			
			break;
		}
	
	}

	/// <summary>
	/// Target followed by OnDibbleBall; while null, a fixed point is used instead.
	/// </summary>
	private Transform _trans;

	void SetCameraStyle(CameraAnimEnum _Camera,Transform trans)
	{
		_cameraanim=_Camera;
		_trans=trans;
	}

	CameraAnimEnum GetCurCameraSytle()
	{
		return _cameraanim;
	}

	void OnJumpBall()
	{
		if(this.transform.localEulerAngles.x!=29.5f)
			this.transform.rotation=Quaternion.Slerp(this.transform.rotation,Quaternion.Euler(29.5f,135,0),Time.deltaTime);
		
		// Inside (5, 9) the FOV eases toward 9; otherwise it is set near 5, e.g. deltaTime 0.02
		// gives Lerp(5, 9, 0.016) = 5.064, then eases up on later frames.
		if(Camera.main.fieldOfView!=9f)
		{
			if(Camera.main.fieldOfView>5f&&Camera.main.fieldOfView<9f)
				Camera.main.fieldOfView=Mathf.Lerp(Camera.main.fieldOfView,9f,Time.deltaTime*0.8f);
			else
				Camera.main.fieldOfView=Mathf.Lerp(5,9,Time.deltaTime*0.8f);
		}

		Vector3 org=this.transform.position;
		
		Vector3 dest=new Vector3(-30.4f,25f,31.2f);
		
		
		// Moves deltaTime of the remaining gap each frame, so with deltaTime 0.02 a 10-unit gap
		// shrinks by 0.2, approaching dest ever more slowly.
		this.transform.position=org+(dest-org).normalized*(Vector3.Distance(dest,org)*Time.deltaTime);
		
		this.transform.localScale=Vector3.one;

	}

	void OnDibbleBall()
	{
		if(this.transform.localEulerAngles.x!=29.5f)
			this.transform.rotation=Quaternion.Slerp(this.transform.rotation,Quaternion.Euler(29.5f,135,0),Time.deltaTime);
		
		if(Camera.main.fieldOfView!=9f)
			Camera.main.fieldOfView=Mathf.Lerp(Camera.main.fieldOfView,9f,Time.deltaTime*0.8f);
		
		Vector3 dest=Vector3.zero;
		
		Vector3 org=this.transform.position;
		if(_trans!=null)
			dest=new Vector3(_trans.position.x-31.7f,_trans.position.y+26f,_trans.position.z+32.2f);
		else
			dest=new Vector3(-31.7f,25f,31.2f);

		this.transform.position=org+(dest-org).normalized*(Vector3.Distance(dest,org)*Time.deltaTime);
		
		this.transform.localScale=Vector3.one;
	}

	void OnPassBall()
	{
		if(this.transform.localEulerAngles.x!=29.5f)
			this.transform.rotation=Quaternion.Slerp(this.transform.rotation,Quaternion.Euler(29.5f,135,0),Time.deltaTime);
		
		if(Camera.main.fieldOfView!=9f)
			Camera.main.fieldOfView=Mathf.Lerp(Camera.main.fieldOfView,9f,Time.deltaTime*0.8f);
		Vector3 dest=Vector3.zero;
		
		Vector3 org=this.transform.position;
		// Follows the ball with the same offset that OnDibbleBall uses for its target.
		GameObject g=PVPManager.GetInstance().Ball;
		if(g!=null)
			dest=new Vector3(g.transform.position.x-31.7f,g.transform.position.y+26f,g.transform.position.z+32.2f);
		else
			dest=new Vector3(-31.7f,25f,31.2f);

		this.transform.position=org+(dest-org).normalized*(Vector3.Distance(dest,org)*Time.deltaTime);
		
		this.transform.localScale=Vector3.one;
	}

	void OnDunkBall()
	{
		// Runs on every LateUpdate while the style stays dunk, starting a 2-degree roll shake of
		// 0.6 seconds each time.
		iTween.ShakeRotation(this.gameObject,new Vector3(0,0,2f),0.6f);
	}
	
}

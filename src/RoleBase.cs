/*
 * Base for players that holds ID, ball possession, direction and animator. It provides helpers to
 * cross-fade animations and to keep the object inside fixed x and z bounds.
 */
using UnityEngine;

public class RoleBase : MonoBehaviour 
{


	/// <summary>
	/// 角色ID
	/// </summary>
	protected long _iRoleID;
	public long iRoleID
	{
		get { return _iRoleID; } 
		set { _iRoleID = value; }
	}

	/// <summary>
	/// 是否持球
	/// </summary>
	protected bool _bHoldingBall;
	public bool bHoldingBall
	{
		get { return _bHoldingBall; } 
		set { _bHoldingBall = value; }
	}

	
	/// <summary>
	/// 当前角色方向
	/// </summary>
	protected Vector2 _vRoleDirection;
	public Vector2 vRoleDirection
	{
		get { return _vRoleDirection; } 
		set { _vRoleDirection = value; }
	}


	/// <summary>
	/// 角色的动画机
	/// </summary>
	protected Animator _aRoleAnimator;
	public Animator aRoleAnimator
	{
		get { return _aRoleAnimator; }
	}


	protected AnimatorStateInfo curAnimatorstateinfo;
	/// <summary>
	/// 设置动画状态
	/// </summary>
	public void SetCurrentAnimation(string animName)
	{
		// Blends to the named state over 0.1, then stores layer 0's state info as read at the
		// moment of the call.
		_aRoleAnimator.CrossFade(animName, 0.1f);
		curAnimatorstateinfo = _aRoleAnimator.GetCurrentAnimatorStateInfo(0);
	}

	//边境检测
	private float widthRightCheck = 6.92f;    //右边    
	private float widthLiftCheck = -7.1f;    //左边    
	private float heightForwordCheck = 1.26f;//叉子边    
	private float heightBackCheck = -9.03f;//后边

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public bool Check()
	{
		// Clamps x to [-7.1, 6.92] and z to [-9.03, 1.26], keeps y, and writes the position back
		// even when nothing changed; e.g. x = 7.5 becomes 6.92 and the result is true.
		bool IsOut = false;
		float r = gameObject.transform.position.x; 
		float z = gameObject.transform.position.z; 
		// The comparisons include equality, so a position exactly on a bound also returns true.
		if (r >= widthRightCheck)
		{
			r = widthRightCheck;
			IsOut = true;
		} 
		if (r <= widthLiftCheck)
		{
			r = widthLiftCheck;
			IsOut = true;
		} 
		if (z >= heightForwordCheck)
		{
			z = heightForwordCheck;
			IsOut = true;
		} 
		if (z <= heightBackCheck)
		{
			z = heightBackCheck;
			IsOut = true;
		}
		gameObject.transform.position = new Vector3(r, gameObject.transform.position.y, z);

		return IsOut;
	}
}

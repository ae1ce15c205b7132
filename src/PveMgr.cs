/// <summary>
/// PVE数据管理类
/// </summary>

using UnityEngine;

/// <summary>
/// Plain shared state holder, not a component.
/// </summary>
public class PveMgr  
{

	/// <summary>
	/// 当前篮球持有状态
	/// </summary>
	private bool _bPveHoldingBall;
	public bool PveHoldBall
	{
		get{return _bPveHoldingBall;}
		set{_bPveHoldingBall = value;}
	}

	/// <summary>
	/// 篮球在手中的位置点
	/// </summary>
	private Transform _ballInRolePos;
	public Transform BallInRolePos
	{
		get{return _ballInRolePos;}
		set{_ballInRolePos = value;}
	}

	/// <summary>
	/// 当前的篮球
	/// </summary>
	private Rigidbody _basketBall;
	public Rigidbody BasketBall
	{
		get{return _basketBall;}
		set{_basketBall = value;}

	}
	
	/// <summary>
	/// 构造函数
	/// </summary>
	public PveMgr()
	{
		// Every construction overwrites the singleton, so a later new PveMgr() replaces the one
		// GetInstance returned before.
		_instance = this;
	}

	/// <summary>
	/// 单例实现
	/// </summary>
	private static PveMgr _instance = null;
	public static PveMgr GetInstance()
	{
		if (_instance == null) 
		{
			_instance = new PveMgr();
		}
		return _instance;
	}


}

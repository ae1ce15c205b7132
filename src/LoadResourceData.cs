/*
 * Groups a count with a list of Unity parent transforms and a list of instance names.
 */
using System.Collections.Generic;
using UnityEngine;

public struct LoadResourceData
{
	public int listNum;
	
	public List<Transform> parentTranList;
	
	public List<string> instanceNameList;
}

/*
 * Declares a UIRootControl subclass whose Start and Update do nothing.
 */
using UnityEngine;

public class ClubCreateUI : UIRootControl
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}

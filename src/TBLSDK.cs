/*
 * Declares TBLSDK, an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using Asset;


public class TBLSDK : MonoBehaviour
{
}

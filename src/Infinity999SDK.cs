/*
 * Declares an empty Unity component with no fields, methods or behaviour.
 */
using UnityEngine;

public class Infinity999SDK : MonoBehaviour
{

}

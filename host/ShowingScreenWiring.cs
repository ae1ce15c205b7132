// Part of the start: what the main scene's prefab wiring does for the top bar.
using UnityEngine;

namespace Host
{
	/// <summary>Marks a part of a scene whose buttons the prefab wires (with UIButtonControl) to the
	/// screen showing at the time, not to a screen above them: the main scene's top bar.</summary>
	public class ShowingScreenWiring : MonoBehaviour
	{
	}
}

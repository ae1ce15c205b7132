// Stand-in for the engine's physics parts (Collider, BoxCollider, SphereCollider, Rigidbody,
// CharacterController, ControllerColliderHit): they keep what the code sets and simulate nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider { }

	public class CharacterController : Collider
	{
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public class ControllerColliderHit { }

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
	}
}

// Stand-in for the engine's camera (UnityEngine.Camera): keeps its settings and maps points with a
// plain perspective (or orthographic) projection onto the fixed 1280x720 screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.FindComponent(typeof(Camera)) as Camera;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }
		public static Camera current { get { return null; } }

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
			float halfH = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			// the camera's placement without its scale, as the engine's view matrix has it
			return transform.position + transform.rotation * new Vector3(nx * halfH * Aspect, ny * halfH, p.z);
		}
	}
}

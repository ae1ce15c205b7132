// Stand-in for NGUI's helpers NGUITools and RealTime: finding an object's root and the nearest
// component above it, whether a component is live, and the clock that ignores time scale.
using UnityEngine;

public static class NGUITools
{
	// The topmost object above go (go itself if it has no parent).
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	// The nearest T on go or above it.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T[] comps = t.GetComponents<T>();
			if (comps.Length > 0) return comps[0];
		}
		return null;
	}

	public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }

	public static bool GetActive(Behaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }
}

public static class RealTime
{
	// Seconds since start, not slowed or sped up by the time scale.
	public static float time { get { return Time.realtimeSinceStartup; } }

	// The real clock moves on by the engine's fixed frame step every frame.
	internal static float deltaTime { get { return EngineLoop.FrameStep; } }
}

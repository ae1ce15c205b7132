// Stand-in for the engine's clock (UnityEngine.Time): EngineLoop advances it by one fixed step a frame.
namespace UnityEngine
{
	public static class Time
	{
		static double s_Time, s_RealTime;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_RealTime; } }
		public static float fixedTime { get { return (float)s_Time; } }
		public static float fixedDeltaTime { get; set; } = EngineLoop.FrameStep;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			s_Time += (double)step * timeScale;
			s_RealTime += step;
		}
	}
}

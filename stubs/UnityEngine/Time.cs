// Stand-in for Unity's Time: scaled game time advanced by the frame loop, and real time since start.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float maximumDeltaTime = 0.3333333f;
		public static float fixedDeltaTime = 0.02f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }

		public static float realtimeSinceStartup
		{
			get { return (float)EngineHost.clock.Elapsed.TotalSeconds; }
		}

		internal static void Advance(float real)
		{
			frameCount++;
			unscaledDeltaTime = real;
			unscaledTime += real;
			deltaTime = real * timeScale;
			time += deltaTime;
		}
	}
}

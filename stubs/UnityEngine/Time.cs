// Stand-in for UnityEngine.Time (Unity engine): a fixed frame step set by the example.
namespace UnityEngine
{
	public static class Time
	{
		static float frameStep = 1f / 30f;

		public static float deltaTime { get; private set; } = 1f / 30f;
		public static float time { get; internal set; }

		public static float realtimeSinceStartup
		{
			get { return time; }
		}

		internal static void BeginFrame()
		{
			deltaTime = frameStep;
			time += frameStep;
		}
	}
}

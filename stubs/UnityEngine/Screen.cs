// Stand-in for UnityEngine.Screen and SleepTimeout (Unity engine): the size and DPI are set by the example.
namespace UnityEngine
{
	public static class Screen
	{
		static int screenWidth = 1920;
		static int screenHeight = 1080;
		static float screenDpi = 96f;

		public static int width
		{
			get { return screenWidth; }
		}

		public static int height
		{
			get { return screenHeight; }
		}

		public static float dpi
		{
			get { return screenDpi; }
		}

		public static bool fullScreen { get; set; }

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>Stand-in only: the screen size in pixels (the example's --screen WxH; default 1920x1080).</summary>
		public static void SetSize(int width, int height)
		{
			screenWidth = width;
			screenHeight = height;
		}

		/// <summary>Stand-in only: the DPI that the platform reports (the example's --dpi N; default 96).</summary>
		public static void SetDpi(float dpi)
		{
			screenDpi = dpi;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}

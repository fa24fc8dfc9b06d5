// Stand-in for Unity's UnityEngine.Time: simulated time, advanced by Host.Step (1/60 s a frame, fixed step 0.02 s).
namespace UnityEngine
{
	public static partial class Time
	{
		internal static bool inFixed;
		static float dt;
		public static float time => (float)(inFixed ? Host.fixedNow : Host.now);
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } internal set { dt = value; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static int frameCount { get; internal set; }
	}
}

// Stand-in for the Unity engine's Time: simulated, one fixed step a frame, independent of the
// wall clock.
namespace UnityEngine
{
	public static class Time
	{
		static float _time, _timeScale = 1;
		internal static float levelLoadTime;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return Engine.FrameStep * _timeScale; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }
		public static float timeSinceLevelLoad { get { return _time - levelLoadTime; } }

		internal static void advance(float step) { _time += step * _timeScale; }

		internal static void reset() {
			_time = 0;
			_timeScale = 1;
			levelLoadTime = 0;
		}
	}
}

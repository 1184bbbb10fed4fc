// Stands in for UnityEngine.Time: virtual time that the player loop (Engine.RunFrame) advances; nothing sleeps.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }

		public static float timeScale
		{
			get { return Engine.timeScale; }
			set { Engine.timeScale = value; }
		}
	}
}

// Stands in for UnityEngine.SceneManagement.SceneManager: a scene is a builder the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

		// Not Unity API: the host registers the code that builds a scene.
		public static void Register(string sceneName, Action build)
		{
			builders[sceneName] = build;
		}

		static AsyncOperation Queue(string sceneName, bool async)
		{
			Action build;
			if (!builders.TryGetValue(sceneName, out build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.build = build;
			op.sceneName = sceneName;
			op.async = async;
			Engine.pendingLoads.Add(op);
			return op;
		}

		// Loads at the start of the next frame, as Unity's.
		public static void LoadScene(string sceneName)
		{
			Queue(sceneName, false);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Queue(sceneName, true);
		}

		internal static void Load(AsyncOperation op)
		{
			Engine.LoadSceneNow(op.build, op.sceneName);
		}
	}
}

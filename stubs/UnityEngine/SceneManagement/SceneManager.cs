// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built in code by builders that the example
// registers under each scene name; a Single load destroys every root that is not DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
		static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		/// <summary>Stand-in only: the code that creates the objects of a scene.</summary>
		public static void RegisterBuilder(string sceneName, Action builder)
		{
			builders[sceneName] = builder;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadScene(sceneName, mode);
			AsyncOperation operation = new AsyncOperation();
			operations.Add(operation);
			return operation;
		}

		/// <summary>Stand-in only: loads a scene at once (the example's start, tests).</summary>
		public static void LoadNow(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Action builder;
			if (!builders.TryGetValue(sceneName, out builder))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (mode == LoadSceneMode.Single)
				foreach (GameObject root in Engine.Roots())
					if (!root.dontDestroyOnLoad)
						Engine.DestroyNow(root);
			Engine.Build(builder);
		}

		internal static void DropPendingLoads()
		{
			pending.Clear();
			operations.Clear();
		}

		internal static void RunPendingLoads()
		{
			List<KeyValuePair<string, LoadSceneMode>> loads = new List<KeyValuePair<string, LoadSceneMode>>(pending);
			List<AsyncOperation> done = new List<AsyncOperation>(operations);
			pending.Clear();
			operations.Clear();
			foreach (KeyValuePair<string, LoadSceneMode> load in loads)
				LoadNow(load.Key, load.Value);
			foreach (AsyncOperation operation in done)
				operation.isDone = true;
		}
	}
}

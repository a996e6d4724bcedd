// The scene builders: one per scene name that the code loads, registered with the stand-in's SceneManager.
// Each builder is a static method of Scenes marked [Scene("Name")]; prefabs that the Main scene's shell hosts are
// built by methods marked [ScreenPrefab] (UnityTools screens) and [GameViewPrefab] (GameContainer.gamePrefabs).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace Example
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class SceneAttribute : Attribute
	{
		public readonly string Name;

		public SceneAttribute(string name)
		{
			Name = name;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ScreenPrefabAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class GameViewPrefabAttribute : Attribute
	{
	}

	public static partial class Scenes
	{
		const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Register()
		{
			foreach (MethodInfo method in typeof(Scenes).GetMethods(Static))
			{
				SceneAttribute scene = method.GetCustomAttribute<SceneAttribute>();
				if (scene != null)
					SceneManager.RegisterBuilder(scene.Name, (Action)Delegate.CreateDelegate(typeof(Action), method));
			}
		}

		/// <summary>Calls every builder marked with the attribute and returns what they built.</summary>
		static T[] BuildAll<T>(Type attribute)
		{
			List<T> built = new List<T>();
			foreach (MethodInfo method in typeof(Scenes).GetMethods(Static))
				if (method.IsDefined(attribute))
					built.Add((T)method.Invoke(null, null));
			return built.ToArray();
		}
	}
}

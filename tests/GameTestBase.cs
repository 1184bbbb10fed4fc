using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Each test starts as a new run of the program would: the game's statics back at their first values,
// the engine anew with the repository's src/ as the data folder and a fresh persistent folder, the game
// server stand-in on 127.0.0.1 with no state, and the host's scenes registered.
public abstract class GameTestBase : IDisposable
{
	protected readonly string persistent;

	protected GameTestBase()
	{
		persistent = Path.Combine(Path.GetTempPath(), "wzlz-test-" + Guid.NewGuid().ToString("N"));
		Engine.Reset();
		ResetStatics(typeof(WZLZSceneManager).Assembly);
		Engine.SetPaths(FindSrc(), persistent);
		Engine.Reset();
		GameServer.Server.Reset();
		ApiDefine.url = GameServer.Server.Start();
		ApiDefine.ResetUrl();
		Scenes.RegisterAll();
	}

	// The singletons and caches the game keeps in static fields, as a new process has them.
	static void ResetStatics(Assembly assembly)
	{
		foreach (Type type in assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
			{
				continue;
			}
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly)
				{
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
			if (type.TypeInitializer != null)
			{
				type.TypeInitializer.Invoke(null, null);
			}
		}
	}

	static string FindSrc()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj")))
			{
				return Path.Combine(d.FullName, "src");
			}
		}
		throw new InvalidOperationException("src/ not found");
	}

	public void Dispose()
	{
		Engine.Reset();
		try
		{
			Directory.Delete(persistent, true);
		}
		catch (IOException)
		{
		}
	}
}

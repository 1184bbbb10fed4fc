// Stands in for UnityEngine.Resources: text files from <dataPath>/Resources; art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache()
		{
			cache.Clear();
		}

		// The file <dataPath>/Resources/<path>.<any extension>, or null.
		static string FindFile(string path)
		{
			string full = Path.Combine(Engine.dataPath, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string f in Directory.GetFiles(dir, name + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
				{
					return f;
				}
			}
			return null;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// TextAsset (or no type): the file, null when there is none. Any other type is art
		// that is not in the repository: a blank placeholder (a blank prefab for GameObject).
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && (object)found != null && !found.destroyed)
			{
				return found;
			}
			found = null;
			string shortName = Path.GetFileName(path);
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				string file = FindFile(path);
				if (file != null)
				{
					found = new TextAsset(File.ReadAllBytes(file));
					found.name = shortName;
				}
			}
			else if (systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				// No file is looked for here, so any path, even one with no asset behind it, gives
				// a placeholder; Unity returns null when nothing is at the path.
				GameObject prefab = new GameObject(shortName, true);
				prefab.blank = true;
				prefab.fillChain = new List<Type>();
				found = systemTypeInstance == typeof(GameObject) ? (Object)prefab : Engine.AddPlaceholderComponent(prefab, systemTypeInstance);
			}
			else if (!systemTypeInstance.IsAbstract && typeof(Object).IsAssignableFrom(systemTypeInstance))
			{
				found = (Object)Activator.CreateInstance(systemTypeInstance, true);
				found.name = shortName;
			}
			if ((object)found != null)
			{
				cache[key] = found;
			}
			return found;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		// UTF-8, without a leading byte order mark.
		public string text
		{
			get
			{
				string s = System.Text.Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			// Only Awake is invoked, by reflection; Unity also calls OnEnable on a newly created
			// ScriptableObject, which this never does.
			System.Reflection.MethodInfo awake = type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (awake != null)
			{
				awake.Invoke(so, null);
			}
			return so;
		}
	}
}

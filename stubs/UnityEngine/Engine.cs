// Not Unity API: the driver of this stand-in (the player loop, scene loading, object registry) for the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		// One frame of game time, in seconds.
		public static float FrameStep = 1f / 30f;

		internal static string dataPath = string.Empty;
		internal static string persistentDataPath = string.Empty;

		internal static float time;
		internal static float deltaTime;
		internal static float timeScale = 1f;
		internal static int frameCount;

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		internal static readonly List<GameObject> assets = new List<GameObject>();

		// While a scene builder runs, Awake/OnEnable wait until the scene's references are filled.
		static bool loading;
		static List<Component> loadCreated;

		sealed class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float due;
			internal bool cancelled;
		}

		// ---- driver API ----

		public static void SetPaths(string dataPath, string persistentDataPath)
		{
			Engine.dataPath = dataPath.Replace('\\', '/').TrimEnd('/');
			Engine.persistentDataPath = persistentDataPath.Replace('\\', '/').TrimEnd('/');
			System.IO.Directory.CreateDirectory(Engine.persistentDataPath);
			PlayerPrefs.Load();
		}

		// Destroys every object and clears the stand-in's state; scene registrations stay.
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray())
			{
				DestroyNow(go);
			}
			foreach (GameObject go in assets.ToArray())
			{
				DestroyNow(go);
			}
			roots.Clear();
			assets.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			pendingLoads.Clear();
			loading = false;
			loadCreated = null;
			time = 0f;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
			Resources.ClearCache();
			if (persistentDataPath.Length > 0)
			{
				PlayerPrefs.Load();
			}
		}

		// Runs one frame of FrameStep seconds.
		public static void RunFrame()
		{
			frameCount++;
			// Game time moves by a fixed FrameStep times timeScale each frame, while Unity's
			// player measures real elapsed time. A timeScale of 0 stops time, so any positive
			// WaitForSeconds or Invoke delay never ends.
			deltaTime = FrameStep * timeScale;
			time += deltaTime;

			RunSceneLoads();
			RunStarts();
			RunUpdates(false);
			RunInvokes();
			RunCoroutines(false);
			RunUpdates(true);
			RunCoroutines(true);
			// Destroys requested this frame take effect last, after the WaitForEndOfFrame
			// coroutines have resumed. In Unity they happen before rendering, so before those
			// coroutines resume.
			RunDestroys();
		}

		// Runs the frames for that much game time (at least one).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 0.0001f));
			for (int i = 0; i < frames; i++)
			{
				RunFrame();
			}
		}

		// A blank prefab asset for a scene builder to give: outside the scene, never active; Instantiate makes
		// scene copies of it.
		public static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name, true);
			prefab.blank = true;
			prefab.fillChain = new List<Type>();
			return prefab;
		}

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			if (!go.isAsset)
			{
				roots.Add(go);
			}
			else
			{
				assets.Add(go);
			}
		}

		internal static void AddRoot(GameObject go)
		{
			if (!go.isAsset && !roots.Contains(go))
			{
				roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			roots.Remove(go);
		}

		// The scene's root objects in order (the host prints the tree from them).
		public static GameObject[] Roots()
		{
			return roots.ToArray();
		}

		internal static Transform TransformOf(Object o)
		{
			if (o is GameObject)
			{
				return ((GameObject)o).transform;
			}
			if (o is Component)
			{
				return ((Component)o).transform;
			}
			return null;
		}

		internal static GameObject FindActive(string name)
		{
			if (name == null)
			{
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject root in roots.ToArray())
			{
				GameObject found = FindPath(root, parts, fromRoot);
				if ((object)found != null)
				{
					return found;
				}
			}
			return null;
		}

		static GameObject FindPath(GameObject go, string[] parts, bool rootOnly)
		{
			if (!go.activeInHierarchy)
			{
				return null;
			}
			if (go.name == parts[0])
			{
				Transform t = go.transform;
				int i = 1;
				for (; i < parts.Length; i++)
				{
					Transform next = null;
					foreach (Transform c in t.children)
					{
						if (c.gameObject.name == parts[i] && c.gameObject.activeInHierarchy)
						{
							next = c;
							break;
						}
					}
					if ((object)next == null)
					{
						break;
					}
					t = next;
				}
				if (i == parts.Length)
				{
					return t.gameObject;
				}
			}
			if (rootOnly)
			{
				return null;
			}
			foreach (Transform c in go.transform.children.ToArray())
			{
				GameObject found = FindPath(c.gameObject, parts, false);
				if ((object)found != null)
				{
					return found;
				}
			}
			return null;
		}

		static List<GameObject> AllActive()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject root in roots)
			{
				CollectActive(root, result);
			}
			return result;
		}

		static void CollectActive(GameObject go, List<GameObject> result)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			result.Add(go);
			foreach (Transform c in go.transform.children)
			{
				CollectActive(c.gameObject, result);
			}
		}

		internal static Object FindObjectOfType(Type type)
		{
			// Matches come in hierarchy order: each root depth-first, and an object before its
			// components. The first result is therefore the earliest in that walk, an order Unity
			// does not promise.
			List<Object> all = FindObjectsOfType(type);
			return all.Count > 0 ? all[0] : null;
		}

		internal static List<Object> FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in AllActive())
			{
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						result.Add(c);
					}
				}
			}
			return result;
		}

		internal static Component ComponentInChildren(GameObject go, Type type)
		{
			if (!go.activeInHierarchy)
			{
				return null;
			}
			Component c = go.FindComponent(type);
			if ((object)c != null)
			{
				return c;
			}
			foreach (Transform t in go.transform.children)
			{
				c = ComponentInChildren(t.gameObject, type);
				if ((object)c != null)
				{
					return c;
				}
			}
			return null;
		}

		internal static void ComponentsInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			go.CollectComponents(type, result);
			foreach (Transform t in go.transform.children)
			{
				ComponentsInChildren(t.gameObject, type, includeInactive, result);
			}
		}

		// ---- components and their callbacks ----

		sealed class Callbacks
		{
			internal MethodInfo awake, onEnable, start, update, lateUpdate, onDisable, onDestroy;
		}

		static readonly Dictionary<Type, Callbacks> callbackCache = new Dictionary<Type, Callbacks>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		static Callbacks CallbacksOf(Type type)
		{
			Callbacks cb;
			if (!callbackCache.TryGetValue(type, out cb))
			{
				cb = new Callbacks();
				cb.awake = FindMethod(type, "Awake", 0);
				cb.onEnable = FindMethod(type, "OnEnable", 0);
				cb.start = FindMethod(type, "Start", 0);
				cb.update = FindMethod(type, "Update", 0);
				cb.lateUpdate = FindMethod(type, "LateUpdate", 0);
				cb.onDisable = FindMethod(type, "OnDisable", 0);
				cb.onDestroy = FindMethod(type, "OnDestroy", 0);
				callbackCache[type] = cb;
			}
			return cb;
		}

		// A method by name on the type or its bases, private ones too (paramCount -1: any).
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + paramCount;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 || m.GetParameters().Length == paramCount))
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			methodCache[key] = found;
			return found;
		}

		static object CallMethod(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				// Any callback or message that returns an IEnumerator is started as a coroutine
				// here, Update and LateUpdate included. Unity refuses a coroutine for those two.
				object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				IEnumerator routine = r as IEnumerator;
				if (routine != null && (object)mb.m_GameObject != null)
				{
					StartCoroutine(mb, routine);
				}
				return r;
			}
			catch (Exception e)
			{
				Debug.LogException(e, mb);
				return null;
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			return AddComponent(go, type, null);
		}

		static Component AddComponent(GameObject go, Type type, List<Type> fillChain)
		{
			if (go.destroyed)
			{
				return null;
			}
			if (type == typeof(Transform))
			{
				return go.transform;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent asking for invalid type " + type.Name);
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if ((object)go.FindComponent(req.m_Type0) == null)
				{
					AddComponent(go, req.m_Type0, fillChain);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.components.Add(c);
			if (loading)
			{
				if (fillChain == null)
				{
					loadCreated.Add(c);
				}
				else
				{
					Fill(c, fillChain);
				}
				return c;
			}
			if (fillChain != null)
			{
				Fill(c, fillChain);
			}
			if (go.activeInHierarchy)
			{
				Activate(c as MonoBehaviour);
			}
			return c;
		}

		// Game code asked a blank placeholder for T: add T, filled like a prefab's.
		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || type.ContainsGenericParameters
				|| type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
			{
				return null;
			}
			// A blank object holding a game component of a sibling kind (another subclass of one game class,
			// as SpriteBomb is when SpriteInkBottle is asked for) is of that kind: its prefab holds no other.
			foreach (Component held in go.components)
			{
				if (!held.destroyed && SiblingKinds(held.GetType(), type))
				{
					return null;
				}
			}
			return AddComponent(go, type, go.fillChain ?? new List<Type>());
		}

		static bool SiblingKinds(Type held, Type asked)
		{
			if (held.IsAssignableFrom(asked) || asked.IsAssignableFrom(held))
			{
				return false;
			}
			for (Type b = held.BaseType; b != null && b.Assembly != typeof(Engine).Assembly; b = b.BaseType)
			{
				if (b.IsAssignableFrom(asked))
				{
					return true;
				}
			}
			return false;
		}

		// Awake (once) and OnEnable when the object is active in the hierarchy.
		static void Activate(MonoBehaviour mb)
		{
			if ((object)mb == null || mb.destroyed || loading)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				behaviours.Add(mb);
				MethodInfo awake = CallbacksOf(mb.GetType()).awake;
				if (awake != null)
				{
					CallMethod(mb, awake, null);
				}
				if (mb.destroyed || !mb.m_GameObject.activeInHierarchy)
				{
					return;
				}
			}
			if (mb.m_Enabled && !mb.enableCalled)
			{
				mb.enableCalled = true;
				MethodInfo onEnable = CallbacksOf(mb.GetType()).onEnable;
				if (onEnable != null)
				{
					CallMethod(mb, onEnable, null);
				}
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if ((object)mb == null || !mb.enableCalled)
			{
				return;
			}
			mb.enableCalled = false;
			MethodInfo onDisable = CallbacksOf(mb.GetType()).onDisable;
			if (onDisable != null)
			{
				CallMethod(mb, onDisable, null);
			}
		}

		internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
		{
			if (nowActive)
			{
				ActivateTree(go);
			}
			else
			{
				DeactivateTree(go);
			}
		}

		static void ActivateTree(GameObject go)
		{
			if (loading || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (!c.destroyed)
				{
					Activate(c as MonoBehaviour);
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
			{
				if ((object)t.m_Parent == (object)go.transform)
				{
					ActivateTree(t.gameObject);
				}
			}
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					StopCoroutines(mb);
					Deactivate(mb);
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
			{
				DeactivateTree(t.gameObject);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null || (object)mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.m_Enabled)
			{
				Activate(mb);
			}
			else
			{
				Deactivate(mb);
			}
		}

		// ---- messages ----

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.destroyed)
					{
						continue;
					}
					MethodInfo m = FindMethod(mb.GetType(), methodName, 1);
					if (m != null && ((value == null && !m.GetParameters()[0].ParameterType.IsValueType) || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
					{
						received = true;
						CallMethod(mb, m, new object[] { value });
						continue;
					}
					m = FindMethod(mb.GetType(), methodName, 0);
					if (m != null)
					{
						received = true;
						CallMethod(mb, m, null);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal static void BroadcastMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			// Each object gets the message without requiring a receiver, so options is only passed
			// down. No missing-receiver error is ever logged here, unlike Unity's BroadcastMessage
			// with RequireReceiver.
			SendMessage(go, methodName, value, hasValue, SendMessageOptions.DontRequireReceiver);
			foreach (Transform t in go.transform.children.ToArray())
			{
				BroadcastMessage(t.gameObject, methodName, value, hasValue, options);
			}
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine continue failure: routine is null");
				return null;
			}
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs the routine to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.owner);
					co.done = true;
					return;
				}
				if (co.done)
				{
					return;
				}
				if (!more)
				{
					co.done = true;
					return;
				}
				object y = co.routine.Current;
				co.waitFrame = frameCount;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					Coroutine child = new Coroutine();
					child.owner = co.owner;
					child.routine = nested;
					coroutines.Add(child);
					Step(child);
					if (child.done)
					{
						continue;
					}
					co.waitFor = child;
					return;
				}
				WaitForSeconds wait = y as WaitForSeconds;
				if (wait != null)
				{
					co.waitUntil = time + wait.m_Seconds;
				}
				co.waitFor = y;
				return;
			}
		}

		// What the coroutine waits for is over (a nested coroutine lets its parent go on in the same frame;
		// anything else resumes a later frame).
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitFor;
			if (w is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (w is Coroutine)
			{
				return ((Coroutine)w).done;
			}
			if (frameCount <= co.waitFrame)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return time >= co.waitUntil;
			}
			if (w is AsyncOperation)
			{
				return ((AsyncOperation)w).isDone;
			}
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed)
				{
					continue;
				}
				if (Ready(co, endOfFrame))
				{
					Step(co);
				}
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
			{
				if ((object)co.owner == (object)owner)
				{
					co.done = true;
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.methodName = methodName;
			e.due = time + delay;
			invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in invokes)
			{
				if ((object)e.owner == (object)owner && (methodName == null || e.methodName == methodName))
				{
					e.cancelled = true;
				}
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			return invokes.Exists(e => !e.cancelled && (object)e.owner == (object)owner && e.methodName == methodName);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled || e.due > time)
				{
					continue;
				}
				if (e.owner.destroyed)
				{
					e.cancelled = true;
					continue;
				}
				e.cancelled = true;
				MethodInfo m = FindMethod(e.owner.GetType(), e.methodName, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
					continue;
				}
				CallMethod(e.owner, m, null);
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		// ---- the frame ----

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started || mb.destroyed || !mb.enableCalled)
					{
						continue;
					}
					any = true;
					mb.started = true;
					MethodInfo start = CallbacksOf(mb.GetType()).start;
					if (start != null)
					{
						CallMethod(mb, start, null);
					}
				}
				if (!any)
				{
					return;
				}
			}
		}

		static void RunUpdates(bool late)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started || mb.destroyed || !mb.enableCalled)
				{
					continue;
				}
				Callbacks cb = CallbacksOf(mb.GetType());
				MethodInfo m = late ? cb.lateUpdate : cb.update;
				if (m != null)
				{
					CallMethod(mb, m, null);
				}
			}
		}

		static void RunDestroys()
		{
			while (true)
			{
				List<Object> due = new List<Object>();
				for (int i = pendingDestroys.Count - 1; i >= 0; i--)
				{
					if (pendingDestroys[i].Value <= time)
					{
						due.Insert(0, pendingDestroys[i].Key);
						pendingDestroys.RemoveAt(i);
					}
				}
				if (due.Count == 0)
				{
					break;
				}
				foreach (Object o in due)
				{
					DestroyNow(o);
				}
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void RunSceneLoads()
		{
			foreach (AsyncOperation op in pendingLoads.ToArray())
			{
				op.Advance();
			}
			pendingLoads.RemoveAll(op => op.isDone);
		}

		// ---- destroying ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				if (go.activeInHierarchy)
				{
					DeactivateTree(go);
				}
				DestroyTree(go);
				Transform p = go.transform.m_Parent;
				if ((object)p != null)
				{
					p.children.Remove(go.transform);
				}
				roots.Remove(go);
				assets.Remove(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					StopCoroutines(mb);
					Deactivate(mb);
					DestroyCallback(mb);
				}
				c.destroyed = true;
				c.m_GameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray())
			{
				DestroyTree(t.gameObject);
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					StopCoroutines(mb);
					DestroyCallback(mb);
				}
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		static void DestroyCallback(MonoBehaviour mb)
		{
			if (mb.awoken && !mb.destroyCalled)
			{
				mb.destroyCalled = true;
				MethodInfo onDestroy = CallbacksOf(mb.GetType()).onDestroy;
				if (onDestroy != null)
				{
					CallMethod(mb, onDestroy, null);
				}
			}
			mb.destroyed = true;
			foreach (InvokeEntry e in invokes)
			{
				if ((object)e.owner == (object)mb)
				{
					e.cancelled = true;
				}
			}
		}

		// ---- scenes ----

		// Replaces the scene: destroys the current objects (except DontDestroyOnLoad ones), runs the
		// builder, fills the blank references of what it built, then wakes the new objects.
		internal static void LoadSceneNow(Action build, string sceneName)
		{
			foreach (GameObject go in roots.ToArray())
			{
				if (!go.dontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			behaviours.RemoveAll(b => b.destroyed);
			loading = true;
			loadCreated = new List<Component>();
			List<GameObject> before = new List<GameObject>(roots);
			try
			{
				build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			try
			{
				foreach (Component c in new List<Component>(loadCreated))
				{
					if (!c.destroyed)
					{
						Fill(c, new List<Type>());
					}
				}
			}
			finally
			{
				loading = false;
				loadCreated = null;
			}
			foreach (GameObject go in roots.ToArray())
			{
				if (!before.Contains(go))
				{
					ActivateTree(go);
				}
			}
		}

		// ---- blank placeholders ----

		const int MaxFillDepth = 8;

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static IEnumerable<FieldInfo> OwnFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return f;
				}
			}
		}

		static Type ListElement(Type t)
		{
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return t.GetGenericArguments()[0];
			}
			return null;
		}

		// Every serialized reference still null gets a blank child named after the field carrying its type
		// (a bare child for a GameObject); arrays and lists become empty, strings "" as Unity deserializes them.
		internal static void Fill(Component c, List<Type> chain)
		{
			Type type = c.GetType();
			if (chain.Contains(type) || chain.Count >= MaxFillDepth)
			{
				return;
			}
			List<Type> inner = new List<Type>(chain);
			inner.Add(type);
			foreach (FieldInfo f in OwnFields(type))
			{
				if (!IsSerialized(f) || f.GetValue(c) != null)
				{
					continue;
				}
				Type ft = f.FieldType;
				if (ft == typeof(string))
				{
					f.SetValue(c, string.Empty);
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1)
				{
					f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ListElement(ft) != null)
				{
					f.SetValue(c, Activator.CreateInstance(ft));
				}
				else if (typeof(Object).IsAssignableFrom(ft))
				{
					// Unity leaves an unassigned reference equal to null. Only here does it get a
					// blank child or object, so game code that tests it against null finds an
					// object instead.
					Object value = Placeholder(c.gameObject, f.Name, ft, inner);
					if ((object)value != null)
					{
						f.SetValue(c, value);
					}
				}
			}
		}

		static Object Placeholder(GameObject parent, string name, Type ft, List<Type> chain)
		{
			if (ft == typeof(Object) || ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters)
			{
				return null;
			}
			if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
			{
				GameObject child = new GameObject(name);
				child.transform.SetParent(parent.transform, false);
				child.blank = true;
				child.fillChain = chain;
				if (ft == typeof(GameObject))
				{
					return child;
				}
				if (ft == typeof(Transform))
				{
					return child.transform;
				}
				return AddComponent(child, ft, chain);
			}
			if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				return null;
			}
			Object asset = (Object)Activator.CreateInstance(ft, true);
			asset.name = name;
			return asset;
		}

		// ---- cloning ----

		// Instantiate: a GameObject tree with its components and their serialized field values;
		// references inside the tree point to the clones.
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, object unused)
		{
			if ((object)original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)go == null && (object)comp == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = (object)go != null ? go : comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			bool active = clone.m_ActiveSelf;
			clone.m_ActiveSelf = false;

			if ((object)parent == null)
			{
				clone.transform.localPosition = source.transform.position;
				clone.transform.localRotation = source.transform.rotation;
			}
			else
			{
				clone.transform.SetParent(parent, false);
				if (worldPositionStays)
				{
					clone.transform.position = source.transform.position;
					clone.transform.rotation = source.transform.rotation;
				}
			}

			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if ((object)from != null && !(from is Transform))
				{
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			if (loading)
			{
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Value is Component && !(pair.Value is Transform))
					{
						loadCreated.Add((Component)pair.Value);
					}
				}
			}

			clone.SetActive(active);
			return (object)comp != null ? map[comp] : clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.m_ActiveSelf = source.m_ActiveSelf;
			clone.layer = source.layer;
			clone.blank = source.blank;
			clone.fillChain = source.fillChain;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = clone;
				Behaviour b = c as Behaviour;
				if ((object)b != null)
				{
					((Behaviour)nc).m_Enabled = b.m_Enabled;
				}
				clone.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform t in source.transform.children)
			{
				if (t.destroyed)
				{
					continue;
				}
				GameObject child = CloneTree(t.gameObject, map);
				// Keep the child inactive-free of callbacks: the root is inactive while the tree is built.
				RemoveRoot(child);
				child.transform.m_Parent = clone.transform;
				clone.transform.children.Add(child.transform);
			}
			return clone;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		// Fields Unity would serialize (public or [SerializeField]); the stand-ins' own state (stubs/) is copied whole.
		static bool IsCopied(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (typeof(Delegate).IsAssignableFrom(f.FieldType))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.DeclaringType.Assembly == typeof(Engine).Assembly;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in OwnFields(from.GetType()))
			{
				if (!IsCopied(f))
				{
					continue;
				}
				object value;
				if (TryCopyValue(f.GetValue(from), f.FieldType, map, 0, out value))
				{
					f.SetValue(to, value);
				}
			}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(IEnumerable).IsAssignableFrom(t);
		}

		// Copies one serialized value; false when Unity would not serialize it (the clone keeps its own default).
		static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = null;
			if (depth > 7)
			{
				return false;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = value as Object;
				Object mapped;
				result = (object)o != null && map.TryGetValue(o, out mapped) ? mapped : value;
				return true;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
			{
				result = value;
				return true;
			}
			// Every struct is copied by value whatever its attributes, and any references inside
			// it still point at the originals. Unity copies only structs it can serialize and maps
			// references inside them to the clones.
			if (type.IsValueType)
			{
				result = value;
				return true;
			}
			if (value == null)
			{
				// A null array, list or serializable class stays null in the clone. Unity's
				// serializer would give an empty array or list, or a new instance of the class.
				return IsSerializableClass(type) || type.IsArray || ListElement(type) != null;
			}
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type et = type.GetElementType();
				Array src = (Array)value;
				Array dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object v;
					if (!TryCopyValue(src.GetValue(i), et, map, depth + 1, out v))
					{
						return false;
					}
					dst.SetValue(v, i);
				}
				result = dst;
				return true;
			}
			Type let = ListElement(type);
			if (let != null)
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in src)
				{
					object v;
					if (!TryCopyValue(item, let, map, depth + 1, out v))
					{
						return false;
					}
					dst.Add(v);
				}
				result = dst;
				return true;
			}
			if (IsSerializableClass(value.GetType()))
			{
				Type vt = value.GetType();
				object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v;
						if (IsCopied(f) && TryCopyValue(f.GetValue(value), f.FieldType, map, depth + 1, out v))
						{
							f.SetValue(copy, v);
						}
					}
				}
				result = copy;
				return true;
			}
			return false;
		}
	}
}

// Stands in for UnityEngine.GameObject: components, activity, Find by name or path, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal Transform m_Transform;
		// A Resources-loaded prefab: outside the scene, never active in the hierarchy.
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		// A blank placeholder (or a clone of one): GetComponent<T>() from game code adds a missing T.
		internal bool blank;
		// The component types already filled on the way to this placeholder (keeps the filling bounded).
		internal List<Type> fillChain;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			SetName(name);
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			Engine.Register(this);
		}

		internal GameObject(string name, bool asset)
		{
			SetName(name);
			isAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			Engine.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || destroyed)
				{
					return false;
				}
				Transform p = m_Transform.m_Parent;
				if ((object)p == null)
				{
					return !isAsset;
				}
				return p.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			// A destroyed object returns here without any error, whereas Unity throws a
			// MissingReferenceException when SetActive is called on a destroyed GameObject.
			if (destroyed || m_ActiveSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			bool nowActive = activeInHierarchy;
			if (wasActive != nowActive)
			{
				Engine.HierarchyActiveChanged(this, nowActive);
			}
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		internal Component FindComponent(Type type)
		{
			for (int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		// Game code asking a blank placeholder for a missing component gets one: the prefab would have held it.
		internal Component GetComponentFor(Type type, Assembly caller)
		{
			Component c = FindComponent(type);
			// Unity's GetComponent never adds a component and gives null when none matches; here a
			// blank placeholder that is not destroyed gets one added, unless the call comes from
			// this stub's own assembly.
			if ((object)c == null && blank && !destroyed && caller != typeof(GameObject).Assembly)
			{
				c = Engine.AddPlaceholderComponent(this, type);
			}
			return c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetComponent<T>()
		{
			return (T)(object)GetComponentFor(typeof(T), Assembly.GetCallingAssembly());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Component GetComponent(string type)
		{
			return GetComponentFor(type, Assembly.GetCallingAssembly());
		}

		// By type name; on a blank placeholder, a missing component of a type the caller or the engine declares is added.
		internal Component GetComponentFor(string type, Assembly caller)
		{
			Component found = FindComponent(type);
			// Unity's GetComponent(string) never adds a component either; here the name is looked
			// up in the caller's assembly, then in this stub's assembly, then by short name among
			// this stub's Component types.
			if ((object)found == null && blank && !destroyed && caller != typeof(GameObject).Assembly)
			{
				Type t = caller.GetType(type) ?? typeof(GameObject).Assembly.GetType(type);
				if (t == null)
				{
					foreach (Type candidate in typeof(GameObject).Assembly.GetTypes())
					{
						if (candidate.Name == type && typeof(Component).IsAssignableFrom(candidate))
						{
							t = candidate;
							break;
						}
					}
				}
				if (t != null)
				{
					found = Engine.AddPlaceholderComponent(this, t);
				}
			}
			return found;
		}

		internal Component FindComponent(string type)
		{
			for (int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if (c.destroyed)
				{
					continue;
				}
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == type || t.FullName == type)
					{
						return c;
					}
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			CollectComponents(typeof(T), result);
			return result.ToArray();
		}

		internal void CollectComponents<T>(Type type, List<T> result)
		{
			for (int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					result.Add((T)(object)c);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)Engine.ComponentInChildren(this, typeof(T));
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			Engine.ComponentsInChildren(this, typeof(T), includeInactive, result);
			return result.ToArray();
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Engine.BroadcastMessage(this, methodName, null, false, options);
		}

		// An active object by name, or by a path "a/b/c" from a root ("/a/b" names a root).
		public static GameObject Find(string name)
		{
			return Engine.FindActive(name);
		}

	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}

// Stands in for UnityEngine.Object: name, identity, Unity's null (false once destroyed), Destroy, Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId = 1;

		internal int instanceId;
		internal bool destroyed;
		string m_Name = string.Empty;

		public Object()
		{
			instanceId = nextInstanceId++;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		// Instantiate of an asset (a texture, a material...): a copy with its own identity.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = nextInstanceId++;
			copy.destroyed = false;
			return copy;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
			{
				return false;
			}
			return Compare(this, o);
		}

		public override string ToString()
		{
			return GetName() + " (" + GetType().FullName + ")";
		}

		static bool IsAlive(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		static bool Compare(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if (aNull && bNull)
			{
				return true;
			}
			if (bNull)
			{
				return !IsAlive(a);
			}
			if (aNull)
			{
				return !IsAlive(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y)
		{
			return Compare(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !Compare(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return IsAlive(exists);
		}

		// Destroyed at the end of the frame (or after t seconds of game time).
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null)
			{
				return;
			}
			Engine.QueueDestroy(obj, t);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null)
			{
				return;
			}
			Engine.DestroyNow(obj);
		}

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		// Kept when a scene is replaced.
		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = Engine.TransformOf(target);
			if ((object)t != null)
			{
				t.root.gameObject.dontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null, false, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Engine.Clone(original, null, false, null);
			Transform t = Engine.TransformOf(clone);
			if ((object)t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.FindObjectOfType(type);
		}
	}
}

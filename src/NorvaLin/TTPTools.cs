using UnityEngine;

namespace NorvaLin
{
	/// <summary>
	/// The framework's shared callback types and the helpers that place dialogs and empty nodes.
	/// NORDETIATools derives from this class, so both names reach the same delegate types.
	/// </summary>
	public class TTPTools
	{
		public delegate void commonCallback();
		public delegate void commonCallbackInt(int value);
		public delegate void commonCallbackString(string value);
		public delegate void commonCallbackBool(bool value);
		public delegate void commonCallbackGameObject(GameObject go);
		public delegate void commonCallbackBytes(byte[] data);

		/// <summary>
		/// Adds the dialog prefab under parent at depth z and the given scale. A small scale is the
		/// start of the dialog's pop-in; callers that want no pop set the scale back to one.
		/// </summary>
		public static GameObject createDialogObject(GameObject parent, GameObject prefab, float z, float scale = 1.0f)
		{
			GameObject go = NGUITools.AddChild(parent, prefab);
			placeDialog(go, z, scale);
			return go;
		}

		/// <summary>
		/// As createDialogObject, but the dialog comes from the object pool and goes back to it
		/// through ObjectPoolManager.DestroyPooled.
		/// </summary>
		public static GameObject createDialogObjectInPool(GameObject parent, GameObject prefab, float z, float scale = 1.0f)
		{
			GameObject go = ObjectPoolManager.CreatePooled(parent, prefab, true);
			placeDialog(go, z, scale);
			return go;
		}

		static void placeDialog(GameObject go, float z, float scale)
		{
			go.transform.localPosition = new Vector3(0, 0, z);
			go.transform.localScale = new Vector3(scale, scale, scale);
		}

		/// <summary>
		/// Destroys every child of node. Each child is taken off the node first, so a grid
		/// rebuilt in the same frame no longer counts it.
		/// </summary>
		public static void clearNode(GameObject node)
		{
			Transform parent = node.transform;
			for (int i = parent.childCount - 1; i >= 0; i--)
			{
				Transform child = parent.GetChild(i);
				child.parent = null;
				Object.Destroy(child.gameObject);
			}
		}
	}
}

// Stand-in for NGUI's NGUITools: adding a prefab's copy under a parent, clearing children, finding a
// component up the parents and playing a UI sound.
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSoundSource;

	/// <summary>
	/// Instantiates the prefab under the parent with an identity local transform and the parent's
	/// layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// Takes every child off the transform and destroys it.
	/// </summary>
	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// The first T on the object or on one of its parents, or null.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		Transform t = go.transform;
		while (t != null)
		{
			T[] comps = t.gameObject.GetComponents<T>();
			if (comps.Length > 0)
			{
				return comps[0];
			}
			t = t.parent;
		}
		return null;
	}

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		return PlaySound(clip, volume, 1f);
	}

	/// <summary>
	/// Plays the clip once on the UI's audio source (made on first use) and returns that source.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip != null && volume > 0.01f)
		{
			if (mSoundSource == null)
			{
				GameObject go = new GameObject("NGUI Sound");
				Object.DontDestroyOnLoad(go);
				mSoundSource = go.AddComponent<AudioSource>();
			}
			mSoundSource.pitch = pitch;
			mSoundSource.PlayOneShot(clip, volume);
			return mSoundSource;
		}
		return null;
	}
}

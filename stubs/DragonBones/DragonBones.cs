// Stand-in for the DragonBones skeletal animation runtime for Unity (a renderer). The factory keeps
// the names of the skeleton and atlas data it is asked to load (the art is not here) and builds
// empty armature objects; an armature's animation accepts Play and Stop.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
	/// <summary>
	/// Skeleton data loaded from a file: its name and the file it came from.
	/// </summary>
	public class DragonBonesData
	{
		public string name;
		public string path;
	}

	/// <summary>
	/// Texture atlas data loaded from a file: its name, the file and the scale.
	/// </summary>
	public class UnityTextureAtlasData
	{
		public string name;
		public string path;
		public float scale;
	}

	public class UnityFactory
	{
		static UnityFactory _factory;

		readonly Dictionary<string, DragonBonesData> _dragonBonesDataMap = new Dictionary<string, DragonBonesData>();
		readonly Dictionary<string, UnityTextureAtlasData> _textureAtlasDataMap = new Dictionary<string, UnityTextureAtlasData>();

		public static UnityFactory factory
		{
			get
			{
				if (_factory == null)
				{
					_factory = new UnityFactory();
				}
				return _factory;
			}
		}

		/// <summary>
		/// Registers the skeleton data of the file (named after the file when no name is given); a
		/// second load of the same name returns the first.
		/// </summary>
		public DragonBonesData LoadDragonBonesData(string dragonBonesJSONPath, string name = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				name = dataName(dragonBonesJSONPath, "_ske");
			}
			DragonBonesData data;
			if (!_dragonBonesDataMap.TryGetValue(name, out data))
			{
				data = new DragonBonesData();
				data.name = name;
				data.path = dragonBonesJSONPath;
				_dragonBonesDataMap[name] = data;
			}
			return data;
		}

		/// <summary>
		/// Registers the atlas data of the file (named after the file when no name is given).
		/// </summary>
		public UnityTextureAtlasData LoadTextureAtlasData(string textureAtlasJSONPath, string name = null, float scale = 0.0f)
		{
			if (string.IsNullOrEmpty(name))
			{
				name = dataName(textureAtlasJSONPath, "_tex");
			}
			UnityTextureAtlasData data;
			if (!_textureAtlasDataMap.TryGetValue(name, out data))
			{
				data = new UnityTextureAtlasData();
				data.name = name;
				data.path = textureAtlasJSONPath;
				data.scale = scale;
				_textureAtlasDataMap[name] = data;
			}
			return data;
		}

		static string dataName(string path, string suffix)
		{
			string file = path;
			int slash = file.LastIndexOf('/');
			if (slash >= 0)
			{
				file = file.Substring(slash + 1);
			}
			if (file.EndsWith(suffix))
			{
				file = file.Substring(0, file.Length - suffix.Length);
			}
			return file;
		}

		/// <summary>
		/// Builds the armature as a new object named after it (or on the given object), carrying a
		/// UnityArmatureComponent.
		/// </summary>
		public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = null, string skinName = null, string textureAtlasName = null, GameObject gameObject = null)
		{
			if (gameObject == null)
			{
				gameObject = new GameObject(armatureName);
			}
			UnityArmatureComponent[] existing = gameObject.GetComponents<UnityArmatureComponent>();
			UnityArmatureComponent armatureComponent = existing.Length > 0 ? existing[0] : gameObject.AddComponent<UnityArmatureComponent>();
			armatureComponent.armatureName = armatureName;
			return armatureComponent;
		}
	}

	/// <summary>
	/// The animation player of an armature.
	/// </summary>
	public class Animation
	{
		/// <summary>
		/// The art that would list the animations is not here: any named animation is taken.
		/// </summary>
		public bool HasAnimation(string animationName)
		{
			return !string.IsNullOrEmpty(animationName);
		}

		/// <summary>
		/// Would play the named animation (playTimes times, 0 or less for ever; no name: the last one
		/// again). The art is not here, so nothing plays.
		/// </summary>
		public void Play(string animationName = null, int playTimes = -1)
		{
		}

		/// <summary>
		/// Would stop the named animation, or any with no name.
		/// </summary>
		public void Stop(string animationName = null)
		{
		}
	}

	/// <summary>
	/// The armature on its object: its animation and its sorting.
	/// </summary>
	public class UnityArmatureComponent : MonoBehaviour
	{
		internal string armatureName;
		readonly Animation _animation = new Animation();

		public string sortingLayerName { get; set; }
		public int sortingOrder { get; set; }

		public Animation animation { get { return _animation; } }

		/// <summary>
		/// Stops the armature and destroys its object (unless disposeProxy is false).
		/// </summary>
		public void Dispose(bool disposeProxy = true)
		{
			_animation.Stop();
			if (disposeProxy)
			{
				Destroy(gameObject);
			}
		}
	}
}

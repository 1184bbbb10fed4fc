// Stands in for Unity's renderers and devices on objects (AudioSource, Animator, Animation, ParticleSystem,
// BoxCollider): plain holders of their settings; nothing is drawn, played or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool m_Playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		// Nothing sounds: a clip ends at once unless it loops.
		public bool isPlaying { get { return m_Playing && loop; } }

		public void Play()
		{
			m_Playing = true;
		}

		public void Pause()
		{
			m_Playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string m_State;

		public float speed { get; set; } = 1f;

		// The state last asked for (nothing animates, so it never moves on by itself).
		public void Play(string stateName)
		{
			m_State = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_State);
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		public void SetTrigger(string name)
		{
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string m_Name;

		internal AnimatorStateInfo(string name)
		{
			m_Name = name;
		}

		public bool IsName(string name)
		{
			return m_Name == name;
		}

		// No state carries tags here.
		public bool IsTag(string tag)
		{
			return false;
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		public bool Play()
		{
			return true;
		}

		public bool Play(string animation)
		{
			return true;
		}

		public void Stop()
		{
		}
	}

	public class ParticleSystem : Component
	{
		LimitVelocityOverLifetimeModule m_Limit = new LimitVelocityOverLifetimeModule(new MinMaxCurve(1f));

		public float startLifetime { get; set; } = 5f;
		public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get { return m_Limit; } }

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}
		}

		public struct LimitVelocityOverLifetimeModule
		{
			readonly MinMaxCurve m_Limit;

			internal LimitVelocityOverLifetimeModule(MinMaxCurve limit)
			{
				m_Limit = limit;
			}

			public MinMaxCurve limit { get { return m_Limit; } }
		}
	}

	public class BoxCollider : Component
	{
		public Vector3 size { get; set; } = Vector3.one;
	}
}

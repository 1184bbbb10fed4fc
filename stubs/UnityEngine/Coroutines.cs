// Stands in for UnityEngine's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// A running coroutine (the player loop in Engine steps it).
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal int waitFrame;
		internal float waitUntil;
		internal bool done;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A scene load: progress advances over a few frames, then the scene is built and isDone turns true.
	public class AsyncOperation : YieldInstruction
	{
		internal Action build;
		internal string sceneName;
		internal bool async;
		float m_Progress;
		bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }

		internal AsyncOperation()
		{
		}

		internal void Advance()
		{
			if (m_IsDone)
			{
				return;
			}
			if (async && m_Progress < 0.9f)
			{
				m_Progress = Math.Min(0.9f, m_Progress + 0.3f);
				return;
			}
			SceneManagement.SceneManager.Load(this);
			m_Progress = 1f;
			m_IsDone = true;
		}
	}
}

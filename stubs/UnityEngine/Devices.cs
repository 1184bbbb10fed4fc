// Stands in for Unity's devices: Input (no key is ever pressed), Screen (a portrait phone screen), SystemInfo
// (this machine's name, and an id derived from this machine).
using System;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320f; } }
		public static Resolution currentResolution { get { return new Resolution() { width = width, height = height }; } }
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }

		// Stable for this machine: a hash of its name and user.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}

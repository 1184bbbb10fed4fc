// Stands in for UnityEngine.Debug: messages go to the console (errors and exceptions to standard error).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log)
			{
				Console.Out.WriteLine(text);
			}
			else
			{
				Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + text);
			}
			Application.Report(text, type);
		}

		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception);
		}

		/// <summary>
		/// The context is ignored here; in Unity it points the editor at that object.
		/// </summary>
		public static void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception);
		}
	}
}

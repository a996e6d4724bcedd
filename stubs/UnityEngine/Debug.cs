// Stand-in for UnityEngine.Debug (Unity engine): the log goes to standard output, errors and warnings with a prefix;
// also UnityEngine.MissingComponentException, the engine's error for a missing component.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write("", string.Format(format, args));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write("Warning: ", string.Format(format, args));
		}
	}

	public class MissingComponentException : SystemException
	{
		public MissingComponentException(string message) : base(message)
		{
		}
	}
}

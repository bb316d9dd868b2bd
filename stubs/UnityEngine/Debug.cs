// Stand-in for the Unity engine (UnityEngine.Debug): log lines to the console and to a list a host can read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool echo = true;
		public static List<string> lines = new List<string>();

		static void Write(string line)
		{
			lines.Add(line);
			if (echo) Console.WriteLine(line);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(Text(message)); }
		public static void LogError(object message) { Write("ERROR: " + Text(message)); }
	}
}

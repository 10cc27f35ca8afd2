// A plain stand-in for Unity's UnityEngine, which is the host and doesn't run here. It holds
// only the members the project calls: logs go to standard output and prefs stay in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get{ return true;}
		}

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> prefs = new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			prefs[key] = value;
		}

		// Prefs live for the process only, so there is nothing to write out.
		public static void Save()
		{
		}
	}

	public static class Application
	{
		// Unity reads this from the player settings; here the game's side sets it.
		public static string version = "1.0";
	}
}

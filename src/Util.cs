using UnityEngine;

namespace ZalreLia.Utilities
{
	public static class Util
	{
		/// <summary>
		/// Puts the string into PlayerPrefs; the caller saves the prefs.
		/// </summary>
		public static void putStringInPref(string key, string value)
		{
			PlayerPrefs.SetString (key, value);
		}
	}
}

/*
 * Builds a sample store response with a newer version, a force-update flag, release notes and a
 * track id, then prints the AppStoreData read from it.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalreLia.GameUpdate;

public static class Example
{
	public static void Main()
	{
		Application.version = "1.0";

		Dictionary<string, object> response = new Dictionary<string, object> ();
		response.Add ("version", "1.1");
		response.Add ("gameSettings", new Dictionary<string, object> { { "isForceUpdate", "true" }, { "whatsNew", "New levels and bug fixes" } });
		response.Add ("pluginSetting", new Dictionary<string, object> { { "trackId", "1234567890" } });

		new AppStoreData (response).Print ();
	}
}

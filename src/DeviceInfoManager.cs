using UnityEngine;

namespace ZalreLia.Utilities
{
	public static class DeviceInfoManager
	{
		/// <summary>
		/// Gets the running build's version.
		/// </summary>
		public static string GetBuildVersion()
		{
			return Application.version;
		}
	}
}

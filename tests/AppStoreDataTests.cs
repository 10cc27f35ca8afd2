using UnityEngine;
using System.Collections.Generic;
using Xunit;
using ZalreLia.GameUpdate;

namespace ZalreLia.GameUpdate.Tests
{
	// PlayerPrefs and Application.version are static, so every test sets what it relies on,
	// and the tests of this one class run one at a time.
	public class AppStoreDataTests
	{
		private static Dictionary<string, object> Response(string version, string isForceUpdate, string whatsNew, string trackId)
		{
			Dictionary<string, object> response = new Dictionary<string, object> ();
			response.Add ("version", version);
			response.Add ("gameSettings", new Dictionary<string, object> { { "isForceUpdate", isForceUpdate }, { "whatsNew", whatsNew } });
			response.Add ("pluginSetting", new Dictionary<string, object> { { "trackId", trackId } });
			return response;
		}

		private static void SetUp(string buildVersion, string savedVersion)
		{
			Application.version = buildVersion;
			PlayerPrefs.SetString ("GameUpdate_SavedVersion", savedVersion);
		}

		[Fact]
		public void ReadsResponseAndStoresVersions()
		{
			SetUp ("1.0", "0.0.0");
			AppStoreData data = new AppStoreData (Response ("1.1", "true", "Fixes", "42"));

			Assert.Equal ("1.1", data.AppStoreBuildVersion);
			Assert.Equal ("1.0", data.CurrentBuildVersion);
			Assert.Equal ("42", data.TrackId);
			Assert.Equal ("Fixes", data.WhatsNew);
			Assert.True (data.IsForceUpdateEnable);
			Assert.True (data.IsAppStoreVersionChanged);
			Assert.Equal ("1.1", PlayerPrefs.GetString ("version", null));
			Assert.Equal ("1.0", PlayerPrefs.GetString ("currentVersion", null));
		}

		[Fact]
		public void DefaultDataIsEmptyWithoutForceUpdate()
		{
			SetUp ("1.0", "0.0.0");
			AppStoreData data = AppStoreData.GetDefaultAppStoreData ();

			Assert.Equal (string.Empty, data.AppStoreBuildVersion);
			Assert.Equal (string.Empty, data.TrackId);
			Assert.Equal (string.Empty, data.WhatsNew);
			Assert.False (data.IsForceUpdateEnable);
		}

		[Fact]
		public void PrintReturnsTheValuesRead()
		{
			SetUp ("1.0", "0.0.0");
			AppStoreData data = new AppStoreData (Response ("1.1", "true", "Fixes", "42"));

			Assert.Equal (" AppStoreBuildVersion : 1.1 , CurrentBuildVersion : 1.0 , TrackId : 42 , WhatsNew : Fixes , IsForceUpdateEnable : True , IsVersionChanged : True", data.Print ());
		}
	}
}

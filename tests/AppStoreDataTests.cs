/*
 * Tests AppStoreData against hand-built responses with a top-level version, a gameSettings map
 * holding isForceUpdate and whatsNew, and a pluginSetting map holding trackId. Each test first
 * sets the running build version and the GameUpdate_SavedVersion pref. It then checks the parsed
 * fields, the prefs written, the Print text, and the fallbacks for bad, missing or null input.
 */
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
		/// <summary>
		/// Every value is a string, so the force flag arrives as text such as "true" and must be
		/// parsed.
		/// </summary>
		private static Dictionary<string, object> Response(string version, string isForceUpdate, string whatsNew, string trackId)
		{
			Dictionary<string, object> response = new Dictionary<string, object> ();
			response.Add ("version", version);
			response.Add ("gameSettings", new Dictionary<string, object> { { "isForceUpdate", isForceUpdate }, { "whatsNew", whatsNew } });
			response.Add ("pluginSetting", new Dictionary<string, object> { { "trackId", trackId } });
			return response;
		}

		/// <summary>
		/// Sets the two static inputs the constructor reads; together they decide whether the store
		/// version counts as changed.
		/// </summary>
		private static void SetUp(string buildVersion, string savedVersion)
		{
			Application.version = buildVersion;
			PlayerPrefs.SetString ("GameUpdate_SavedVersion", savedVersion);
		}

		/// <summary>
		/// Expects every field at its type default, the state left when reading fails before
		/// anything is set.
		/// </summary>
		private static void AssertUnset(AppStoreData data)
		{
			Assert.Null (data.AppStoreBuildVersion);
			Assert.Null (data.CurrentBuildVersion);
			Assert.Null (data.TrackId);
			Assert.Null (data.WhatsNew);
			Assert.False (data.IsForceUpdateEnable);
			Assert.False (data.IsAppStoreVersionChanged);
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
			// The constructor is expected to store the store version under "version" and the build
			// version under "currentVersion".
			Assert.Equal ("1.1", PlayerPrefs.GetString ("version", null));
			Assert.Equal ("1.0", PlayerPrefs.GetString ("currentVersion", null));
		}

		[Fact]
		public void DefaultDataIsEmptyWithoutForceUpdate()
		{
			SetUp ("1.0", "0.0.0");
			AppStoreData data = AppStoreData.GetDefaultAppStoreData ();

			// Defaults use empty strings, unlike the nulls left after a failed read.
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

			// Pins exact spacing, field order and bools printed as True; the last label reads
			// IsVersionChanged.
			Assert.Equal (" AppStoreBuildVersion : 1.1 , CurrentBuildVersion : 1.0 , TrackId : 42 , WhatsNew : Fixes , IsForceUpdateEnable : True , IsVersionChanged : True", data.Print ());
		}

		/// <summary>
		/// Rows: "TRUE" parses regardless of case; " 1.0\t" matches build 1.0 once whitespace is
		/// ignored, so no change and no force; "false" is a change without force.
		/// </summary>
		[Theory]
		[InlineData ("2.0", "TRUE", true, true)]
		[InlineData (" 1.0\t", "true", false, false)]
		[InlineData ("2.0", "false", false, true)]
		public void ForceUpdateCountsOnlyForAChangedVersion(string storeVersion, string isForceUpdate, bool forced, bool changed)
		{
			SetUp ("1.0", "0.0.0");
			AppStoreData data = new AppStoreData (Response (storeVersion, isForceUpdate, "Fixes", "42"));

			Assert.Equal (forced, data.IsForceUpdateEnable);
			Assert.Equal (changed, data.IsAppStoreVersionChanged);
		}

		[Fact]
		public void StoreVersionSavedAfterAnUpdateIsNotAChange()
		{
			// Store 2.0 equals the saved 2.0, so it is expected to be unchanged even though the
			// build is 1.0.
			SetUp ("1.0", "2.0");
			AppStoreData data = new AppStoreData (Response ("2.0", "false", "Fixes", "42"));

			Assert.False (data.IsAppStoreVersionChanged);
		}

		[Fact]
		public void ErrorsAreSwallowed()
		{
			SetUp ("1.0", "0.0.0");
			// "yes" is not a bool, so the force flag stays false and whatsNew is never read.
			AppStoreData badForceUpdate = new AppStoreData (Response ("2.0", "yes", "Fixes", "42"));

			Assert.False (badForceUpdate.IsForceUpdateEnable);
			Assert.Null (badForceUpdate.WhatsNew);

			Dictionary<string, object> response = Response ("2.0", "true", "Fixes", "42");
			// A string in place of the map should fail the read before any field is set.
			response["pluginSetting"] = "42";
			AppStoreData badPluginSetting = new AppStoreData (response);

			AssertUnset (badPluginSetting);
		}

		[Fact]
		public void MissingSectionsFallBackToDefaults()
		{
			SetUp ("1.0", "0.0.0");
			// With no sections, the empty store version still counts as changed against build 1.0.
			AppStoreData data = new AppStoreData (new Dictionary<string, object> ());

			Assert.Equal (string.Empty, data.AppStoreBuildVersion);
			Assert.True (data.IsAppStoreVersionChanged);
			Assert.Equal (string.Empty, data.TrackId);
			Assert.False (data.IsForceUpdateEnable);
		}

		[Fact]
		public void NullResponseLeavesEveryFieldAtItsDefault()
		{
			// SetUp is skipped because a null response is expected to leave every field unset,
			// whatever the prefs hold.
			AppStoreData data = new AppStoreData (null);

			AssertUnset (data);
		}
	}
}

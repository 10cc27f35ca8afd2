/*
 * Turns a parsed update response into update state: the store version, the installed build
 * version, a track id, a force-update flag and release notes. The constructor runs the whole
 * parse. It first pulls out the nested "pluginSetting" and "gameSettings" dictionaries, then
 * compares versions, decides the force flag, narrows the version-change flag against a saved
 * preference and saves PlayerPrefs. Any exception ends the parse silently, leaving fields at
 * whatever values they had reached. GetDefaultAppStoreData sends a response of empty and false
 * values down the same path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalreLia.Utilities;

namespace ZalreLia.GameUpdate
{
	[Serializable]
	public class AppStoreData
	{
		#region Internal Constansts  

		private const string PLUGIN_SETTING_KEY = "pluginSetting";
		private const string GAME_SETTING_KEY = "gameSettings";

        /// <summary>
        /// The parser never reads CURRENT_VERSION_KEY from a response; it is used as a preference
        /// key and as an entry in the default response.
        /// </summary>
        internal const string CURRENT_VERSION_KEY = "currentVersion";
        internal const string APPSTORE_VERSION_KEY = "version";
        internal const string FORCE_UPDATE_STATUS_KEY = "isForceUpdate";
        internal const string APPSTORE_TRACK_ID_KEY = "trackId";
        private const string WHATS_NEW_KEY = "whatsNew";

        #endregion

        #region PRIVATE VARIABLES

        private string appStoreBuildVersion ;
		private string currentBuildVersion ;
		private string trackId; 

		internal bool isVersionChanged= false ;
		private bool isForceUpdateEnable= false;
		private string whatsNewString ;

		/// <summary>
		/// These are static, so all instances share them; each parse with a non-null response
		/// replaces both before filling them.
		/// </summary>
		private static Dictionary<string, object> pluginSettingDictionary ;
		private static Dictionary<string, object> gameSettingDictionary;
		#endregion

		/// <summary>
		/// A null dictionary leaves every string null and both flags false.
		/// </summary>
		public AppStoreData(Dictionary<string, object> appStoreMetaInfoDicationary)
		{
			PrepareDataFromResponseDictionary(appStoreMetaInfoDicationary) ;
		}

		#region INTERNAL METHODS 

		private void  PrepareDataFromResponseDictionary(Dictionary<string,object> appStoreMetaInfoDicationary)
		{
			try {
				if (appStoreMetaInfoDicationary != null) {
					// Starting from empty dictionaries keeps the ContainsKey checks below working
					// when a section is absent from the response.
					pluginSettingDictionary = new Dictionary<string, object> ();
					gameSettingDictionary = new Dictionary<string, object> ();

					if (appStoreMetaInfoDicationary.ContainsKey (PLUGIN_SETTING_KEY)) {
						Debug.Log ("Plugin Setting Dict Found !! ");
						pluginSettingDictionary = appStoreMetaInfoDicationary [PLUGIN_SETTING_KEY] as Dictionary<string, object>;
					}
					if (appStoreMetaInfoDicationary.ContainsKey (GAME_SETTING_KEY)) {
						Debug.Log ("Game Setting Dict Found !! ");
						gameSettingDictionary = appStoreMetaInfoDicationary [GAME_SETTING_KEY] as Dictionary<string, object>;						
					}

					if (pluginSettingDictionary.ContainsKey(APPSTORE_TRACK_ID_KEY)) {
						trackId = pluginSettingDictionary [APPSTORE_TRACK_ID_KEY].ToString (); 
					} else {
						trackId = string.Empty;
					}
					//Check Build version change 
					var isVersionChanged =  CheckBuildVersionUpdate (appStoreMetaInfoDicationary) ;

					//Save IsForceUpdate
					if (gameSettingDictionary.ContainsKey (FORCE_UPDATE_STATUS_KEY)) {
						// bool.Parse accepts only "true" or "false", ignoring case and surrounding
						// whitespace. Any other value throws FormatException, and the catch then
						// skips every later step, including PlayerPrefs.Save.
						var forceUpdateActiveStr = gameSettingDictionary [FORCE_UPDATE_STATUS_KEY].ToString () ;
						var forceUpdateActive = bool.Parse(forceUpdateActiveStr);

						Debug.Log ("Force Update Server Status : "+forceUpdateActive);
						// Force update needs both the server flag and a version difference. With
						// the flag true and installed "1.2", store "1.3" gives true, while store
						// "1.2" gives false.
						if(forceUpdateActive)
						{
							if(isVersionChanged)
							{
								isForceUpdateEnable = true;
							}
							else
							{
								isForceUpdateEnable = false;
							}
						}
						else
						{
							isForceUpdateEnable = false;
						}

					} else {
						Debug.Log (" Force Update Key Not Found In Response !!");
						isForceUpdateEnable = false;
					}
					Debug.Log ("Force Update Status Saved : "+ isForceUpdateEnable);

					//Check Build version change independent from force update
					CheckBuildVersionUpdate (appStoreMetaInfoDicationary) ;
					// The call just above recomputes the field isVersionChanged, which this method
					// reads and may clear.
					CheckVersionChangeFromPref ();
					
					PrepareWhatsNewList (gameSettingDictionary);
					// Writes the preference values set during this parse to disk.
					PlayerPrefs.Save ();
				}
				else
				{
					Debug.Log ("Empty Dictionary to Create Json");
				}
			}
			catch(Exception e)
			{
				// Outside development builds the failure leaves no log.
				if(Debug.isDebugBuild)
					Debug.Log(" Error in create AppStoreData Object : "+ e.Message);
			}
		}

		private void PrepareWhatsNewList(Dictionary<string, object> gameSettingDictionary)
		{
			// When the key is absent, whatsNewString keeps its previous value, which is null on a
			// fresh object.
			if(gameSettingDictionary.ContainsKey(WHATS_NEW_KEY))
				{
					whatsNewString = gameSettingDictionary[WHATS_NEW_KEY].ToString()  ;
				}

		}

		private bool CheckBuildVersionUpdate(Dictionary<string,object> appStoreMetaInfoDicationary)
		{
			currentBuildVersion = DeviceInfoManager.GetBuildVersion ();
			if (appStoreMetaInfoDicationary.ContainsKey (APPSTORE_VERSION_KEY)) {
				appStoreBuildVersion = appStoreMetaInfoDicationary [APPSTORE_VERSION_KEY].ToString ();
				char[] trimChar = { ' ', '\t' };
				// Only spaces and tabs are trimmed from the ends; other whitespace such as
				// newlines stays and would make the versions differ.
				appStoreBuildVersion = appStoreBuildVersion.Trim ( trimChar);
			} else {
				appStoreBuildVersion = string.Empty;
			}
			
			Debug.Log ("Current Build Version : " + currentBuildVersion);
			Debug.Log ("App Store Build Version : " + appStoreBuildVersion);

			// Both versions are handed to preferences before the comparison, on every call.
			Util.putStringInPref(APPSTORE_VERSION_KEY,appStoreBuildVersion);
			Util.putStringInPref(CURRENT_VERSION_KEY,currentBuildVersion);
			
			// string.Equals compares exactly, so "1.2" against "1.2.0" counts as changed. An
			// absent store version (empty) also counts as changed unless the installed version is
			// empty too.
			if (currentBuildVersion.Equals (appStoreBuildVersion)) {
				Debug.Log ("Same Version !!");
				isVersionChanged = false;
			} else {
				Debug.Log ("Different Version !!");
				isVersionChanged = true;
			}
			return isVersionChanged;	
		}

		//Check Version change from last successful operation Saved in order to show notice again if updatation was not successful ealier
		private void CheckVersionChangeFromPref()
		{
			// "0.0.0" is used when nothing has been saved. With store "1.3", installed "1.2" and
			// saved "1.3", the flag becomes false; with saved "1.2" it stays true.
			var savedVersion =  PlayerPrefs.GetString ("GameUpdate_SavedVersion","0.0.0");
			var serverVersion = AppStoreBuildVersion;
			if(!savedVersion.Equals(serverVersion) && isVersionChanged)
			{
				isVersionChanged = true;
			}
			else
			{
				isVersionChanged = false;
			}
			
		}

		internal static AppStoreData GetDefaultAppStoreData()
		{

            // Builds the same nesting the parser expects, with empty strings and "false" as
            // values.
            Dictionary<string,object> appMetaInfoDictionary = new Dictionary<string,object> ();

			//Generate Dictionary as JSON Response from appstore
			appMetaInfoDictionary.Add (CURRENT_VERSION_KEY,string.Empty);
			appMetaInfoDictionary.Add(APPSTORE_VERSION_KEY,string.Empty);


			//Game Setting Dictionary Child Element Settings
			string defaultForceUpdateStatus = "false";	
			string defaultWhatsNew = string.Empty;
				
			Dictionary<string,object> gameSettingDictionary = new Dictionary<string,object>() ;
			gameSettingDictionary.Add(FORCE_UPDATE_STATUS_KEY,defaultForceUpdateStatus) ;
			gameSettingDictionary.Add (WHATS_NEW_KEY,defaultWhatsNew );

			appMetaInfoDictionary.Add (GAME_SETTING_KEY,gameSettingDictionary) ;

			//Plugin Dictionary Setting Child Settings
			string defaultTrackId = string.Empty;
			Dictionary<string,object> pluginSettingDictionary = new Dictionary<string,object>() ;
			pluginSettingDictionary.Add(APPSTORE_TRACK_ID_KEY, defaultTrackId) ;
			

			
			appMetaInfoDictionary.Add (PLUGIN_SETTING_KEY,pluginSettingDictionary) ;

			// The parse then sees an empty store version, so the version-changed flag is true
			// unless the installed version is empty. CheckVersionChangeFromPref keeps it true
			// unless the saved version is also empty, and the force flag is false. The parse also
			// stores the empty store version in preferences.
			return new AppStoreData (appMetaInfoDictionary);
		}

		
		public string Print()
		{
			// Logs and returns the same one-line summary of every field.
			string logMsg = " AppStoreBuildVersion : " + appStoreBuildVersion + " , CurrentBuildVersion : " + currentBuildVersion + " , TrackId : " + trackId + " , WhatsNew : " + whatsNewString
				+ " , IsForceUpdateEnable : " +isForceUpdateEnable + " , IsVersionChanged : "+ isVersionChanged ;
				
			Debug.Log (logMsg) ;
			return logMsg;			
		}
		#endregion

		#region PUBLIC VARIABLES
		
		/// <summary>
		/// Gets the app store build version.
		/// </summary>
		/// <value>The app store build version.</value>
		public string AppStoreBuildVersion
		{
			get{return appStoreBuildVersion;}
		}

		/// <summary>
		/// Gets the current build version.
		/// </summary>
		/// <value>The current build version.</value>
		public string CurrentBuildVersion
		{
			get{ return currentBuildVersion;}
		}		

		/// <summary>
		/// Gets the track identifier.
		/// </summary>
		/// <value>The track identifier.</value>
		public string TrackId
		{
			get{return trackId;}
		}

		/// <summary>
		/// Gets a value indicating whether force update is enabled.
		/// </summary>
		/// <value><c>true</c> if force update is enabled; otherwise, <c>false</c>.</value>
		public bool IsForceUpdateEnable
		{
			get{return isForceUpdateEnable;}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="ZalreLia.GameUpdate.AppStoreData"/> is app store version changed.
		/// </summary>
		/// <value><c>true</c> if is app store version changed; otherwise, <c>false</c>.</value>
		public bool IsAppStoreVersionChanged
		{
			// This is the value left after CheckVersionChangeFromPref, not the raw result of the
			// version comparison.
			get{ return isVersionChanged;}
		}

		/// <summary>
		/// Gets the whats new.
		/// </summary>
		/// <value>The whats new.</value>
		public string WhatsNew
		{
			get{return whatsNewString;}
		}
		#endregion
	}
}

using UnityEngine;
using System;
using System.IO;
using StemFramework.States;
using JsonFx.Json;

namespace StemFramework.Utils
{
	[Serializable]
	public abstract class PlayerProgressData
	{
		public string playerID = "-1";
	}

	/// <summary>
	/// Generalized code for saving/loading progress for any game.
	/// </summary>
	public static class PlayerProgress
	{
		/// <summary>
		/// Every local file name gets this appended, so Save and Load must be given the same bare
		/// name; for example, "level1" becomes "level1.ppd".
		/// </summary>
		const string _FILE_EXTENSION = ".ppd";
		private const string _STEM_PLAYER_PROGRESS_DIRECTORY_NAME = "StemGameProgress";

		/// <summary>
		/// Save the specified PlayerProgressData.
		/// </summary>
		/// <param name="progressData">Progress data.</param>
		/// <param name="fileName">File name.</param>
		/// <typeparam name="T">The specified data needs to inherit from PlayerProgressData </typeparam>
		public static void Save<T>(T progressData, string fileName) where T : PlayerProgressData
		{
			SaveLoadHelper.Save (fileName + _FILE_EXTENSION, progressData);
		}

		/// <summary>
		/// Load the specified filename.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Load<T>(string fileName) where T : PlayerProgressData
		{	
			// The cast throws if the stored object is not a T.
			return (T)SaveLoadHelper.Load (fileName + _FILE_EXTENSION);
		}

		/// <summary>
		/// Safe the specified progressData to Cloud Player Storage.
		/// </summary>
		/// <param name="progressData">Progress data.</param>
		/// <param name="key">Key.</param>
		/// <param name="updateGameObjectName">Callback game object.</param>
		/// <param name="updateMethodName">Callback method.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void GSLSave<T>(string key, T progressData, string updateGameObjectName = null, string updateMethodName = null) where T : PlayerProgressData
		{		
			string jsonString = JsonWriter.Serialize (progressData);
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				// Write file locally in editor
				string saveLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _STEM_PLAYER_PROGRESS_DIRECTORY_NAME);
				// The folder is created on first use so the file write has a directory to go into.
				if(!Directory.Exists(saveLocation))
				{
					Directory.CreateDirectory(saveLocation);
				}
				// In the editor the file is key plus ".ppd" in the local app data folder, which
				// GSLLoad reads back in the editor.
				SaveLoadHelper.SaveAsJSON(key + _FILE_EXTENSION, saveLocation, progressData);
			}
			else
			{
				// On a device the save goes through the storage wrapper synchronously.
				GSLStorageWrapper.saveStringData(key, jsonString);
			}
		}

		/// <summary>
		/// Asynchronously save.
		/// </summary>
		/// <returns>The asynchronous save.</returns>
		/// <param name="key">Key.</param>
		/// <param name="progressData">Progress data.</param>
		/// <param name="updateGameObjectName">Update game object name.</param>
		/// <param name="updateMethodName">Update method name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static int GSLAsyncSave<T>(string key, T progressData, string updateGameObjectName, string updateMethodName) where T : PlayerProgressData
		{		
			string jsonString = JsonWriter.Serialize (progressData);
			// Unlike GSLSave there is no editor branch, so editor calls also go to the storage
			// wrapper.
			return GSLStorageWrapper.saveStringDataAsync(key, jsonString, updateGameObjectName, updateMethodName);
		}

		/// <summary>
		/// Load PlayerProgressData object from Cloud Storage.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="resultGameObjectName">Callback game object.</param>
		/// <param name="resultMethodName">Callback method.</param>
		/// <param name="updateGameObjectName">Update game object name.</param>
		/// <param name="updateMethodName">Update method name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T GSLLoad<T>(string key, string resultGameObjectName = null, string resultMethodName = null, string updateGameObjectName = null, string updateMethodName = null) where T : PlayerProgressData
		{	
			// In the editor this reads the file that GSLSave writes there, so both must use the
			// same key.
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				// On Graphical Editor, we read our GSL Storage local Files!				
				string saveLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _STEM_PLAYER_PROGRESS_DIRECTORY_NAME);
				return JsonReader.Deserialize<T>(SaveLoadHelper.LoadAsJSON(key + _FILE_EXTENSION, saveLocation));
			}
			else
			{			
				string jsonData = "";
				try
				{								
					jsonData = GSLStorageWrapper.loadStringData(key);																
				}
				catch(Exception exc)
				{
					Debug.LogWarning ("Error loading player progress: " + exc.ToString ());
				}

				// Only a null from the wrapper returns default(T), which is null here because T is
				// a class.
				if(jsonData == null)
				{
					Debug.LogWarning("No JSON data available for " + key + "key.");
					return default(T);
				}
				else
				{				
					return JsonReader.Deserialize<T>(jsonData);
				}
			}
		}


		/// <summary>
		/// Asynchronously Load.
		/// </summary>
		/// <returns>The asynchronous load.</returns>
		/// <param name="key">Key.</param>
		/// <param name="resultGameObjectName">Result game object name.</param>
		/// <param name="resultMethodName">Result method name.</param>
		/// <param name="updateGameObjectName">Update game object name.</param>
		/// <param name="updateMethodName">Update method name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static int GSLAyscLoad<T>(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName) where T : PlayerProgressData
		{			
			// There is no editor branch, so editor calls go straight to the storage wrapper.
			return GSLStorageWrapper.loadStringDataAsync(key,resultGameObjectName, resultMethodName, updateGameObjectName, updateMethodName);
		}
	}
}

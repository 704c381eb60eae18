/*
 * Stores serializable data under a key in one of two ways. Save and Load write and read a JSON
 * file named by the key in Unity's persistent data path through SaveLoadHelper, and ignore the
 * bucket and callback arguments. AsyncSave and AsyncLoad pass JSON bytes or a load request to
 * GSLStorageWrapper and return its integer result. In the Windows or macOS editor they return -1
 * and do nothing. EmptyBucket and EmptyCloudStorage forward straight to the wrapper.
 */
using UnityEngine;
using JsonFx.Json;

namespace StemFramework.Utils
{
	/// <summary>
	/// For Simple JSON datatypes.
	/// </summary>
	public static class PIIStorage
	{
		private const string _STEM_PLAYER_PROGRESS_DIRECTORY_NAME = "StemGameProgress";

		public static void Save<T>(string key, T PIIData, string bucketName,string updateGameObjectName = null, string updateMethodName = null )
		{
			// http://docs.unity3d.com/ScriptReference/Application-persistentDataPath.html
			string saveLocation = Application.persistentDataPath;

			// Remove file is passed in data is null
			if (PIIData == null) 
			{
				// A null value deletes the key's file instead of writing it, so a later Load finds
				// no file.
				SaveLoadHelper.RemoveFile(saveLocation + "/" + key);
			} 
			else 
			{
				SaveLoadHelper.SaveAsJSON (key, saveLocation, PIIData);
			}
		}

		public static int AsyncSave<T>(string key, T PIIData, string bucketName, string updateGameObjectName=null, string updateMethodName = null)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) 
			{
				Debug.LogWarning ("Asynchronous save not implemented for Editor mode!");
				return -1; //This doesn't mean error, just that saving is idle, since no save took place
			} 
			else
			{
				// The object is turned into JSON text and then into UTF-8 bytes, because the
				// wrapper call takes a byte array.
				byte[] data = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize (PIIData));
				
				return GSLStorageWrapper.saveByteDataAsync(key, data, 
				                                    updateGameObjectName, updateMethodName, 
				                                    bucketName, true);
			}
		}

		public static T Load<T>(string key, string bucketName, string resultGameObjectName = null, string resultMethodName = null, string updateGameObjectName = null, string updateMethodName = null)
		{
			string saveLocation = Application.persistentDataPath;
			
			Debug.Log ("UJ: PllStorage::Load path = " + saveLocation + " key = " + key);
			
			// This reads the same persistentDataPath/key file that Save writes; if the file can't
			// be read, LoadAsJSON logs a warning and returns an empty string.
			return JsonReader.Deserialize<T>(SaveLoadHelper.LoadAsJSON(key, saveLocation));
		}

		public static int AsyncLoad<T>(string key, string bucketName, string resultGameObjectName = null, string resultMethodName = null, string updateGameObjectName = null, string updateMethodName = null) 
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
				Debug.LogWarning ("Asynchronous load not implemented for Editor mode!");
				return -1; //This doesn't mean error, just that loading is idle, since no load took place
			} 
			else 
			{
				return GSLStorageWrapper.loadByteDataAsync(key, resultGameObjectName, resultMethodName, updateGameObjectName, updateMethodName, bucketName, true);
			}
		}
		
		public static void EmptyBucket(string bucketName) 
		{
			GSLStorageWrapper.emptyBucket (bucketName);
		}

		public static void EmptyCloudStorage() 
		{
			GSLStorageWrapper.emptyCloudStorage ();
		}

	}

}

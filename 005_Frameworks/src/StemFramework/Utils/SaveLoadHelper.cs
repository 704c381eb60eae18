/*
 * Writes and reads objects as files, either binary through BinaryFormatter or as JSON text through
 * JsonFx. Overloads without a path use a PlayerData folder under Unity's persistent data path; the
 * others join the given path and file name with '/'. File errors are caught and logged as
 * warnings: saves then write nothing, binary loads return null and LoadAsJSON returns an empty
 * string.
 */
using System;
using System.IO;
using StemFramework.States;
using UnityEngine;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using JsonFx.Json;

/// <summary>
/// Used to sace and Load 
/// </summary>
namespace StemFramework.Utils
{
	public static class SaveLoadHelper
	{
		private const string _USER_DATAPATH = "PlayerData";
		private static string UserDirectory { get { return Application.persistentDataPath + "/" + _USER_DATAPATH;} }

		public static void Save(string filename, object obj)
		{
			try
			{
				if(!Directory.Exists(UserDirectory))
				{
					Directory.CreateDirectory(UserDirectory);
				}
				using Stream stream = File.Open(UserDirectory + "/" + filename, FileMode.Create);
				BinaryFormatter bFormatter = new BinaryFormatter();
				// FileMode.Create has already created or truncated the file, so if serialization
				// fails here the file can be left empty or partial, and the exception is only
				// logged.
				bFormatter.Serialize(stream, obj);
				stream.Close();
			}
			catch(Exception exc)
			{
				Debug.LogWarning ("Saving failed! Exception: " + exc);
			}
		}

		public static void Save(string filename, string path, object obj)
		{
			try
			{
				if(!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				using Stream stream = File.Open(path + "/" + filename, FileMode.Create);
				BinaryFormatter bFormatter = new BinaryFormatter();
				bFormatter.Serialize(stream, obj);
				stream.Close();
			}
			catch(Exception exc)
			{
				Debug.LogWarning ("Saving failed! Exception: " + exc);
			}
		}


		public static void SaveAsJSON(string filename, object obj)
		{
			// Serialization runs before the try block, so an exception from it reaches the caller;
			// only the directory and write steps are caught.
			string jsonString = JsonWriter.Serialize(obj);
			try
			{
				Directory.CreateDirectory(UserDirectory);
				File.WriteAllText(UserDirectory + "/" + filename, jsonString);
			}
			catch(Exception exc)
			{
				Debug.LogWarning ("Saving failed! Exception: " + exc);
			}
		}
		
		public static void SaveAsJSON(string filename, string path, object obj)
		{
			string jsonString = JsonWriter.Serialize(obj);
			try
			{
				// Unlike the other save overloads, this one does not create the folder, so path
				// must already exist; otherwise the write fails and is only logged.
				File.WriteAllText(path + "/" + filename, jsonString);
			}
			catch(Exception exc)
			{
				Debug.LogWarning ("Saving failed! Exception: " + exc);
			}
		}		
		
		
		public static object Load(string filename)
		{
			try
			{
				using Stream stream = File.Open(UserDirectory + "/" + filename, FileMode.Open, FileAccess.Read);
				BinaryFormatter bFormatter = new BinaryFormatter();
				// Callers cast the returned object to the stored type; a missing or unreadable
				// file gives null through the catch.
				object progressData = bFormatter.Deserialize(stream);
				stream.Close();
				return progressData;
			}
			catch(Exception exc)
			{
				Debug.LogWarning ("Loading failed! Exception: " + exc);
				return null;
			}
		}

		public static object Load(string filename, string path)
		{
			try
			{
				using Stream stream = File.Open(path + "/" + filename, FileMode.Open, FileAccess.Read);
				BinaryFormatter bFormatter = new BinaryFormatter();
				object progressData = bFormatter.Deserialize(stream);
				stream.Close();
				return progressData;
			}
			catch(Exception exc)
			{
				Debug.LogWarning ("Loading failed! Exception: " + exc);
				return null;
			}
		}

		public static string LoadAsJSON(string filename, string path) 
		{
			string jsonString = "";
			try
			{
				jsonString = File.ReadAllText(path + "/" + filename);
			}
			catch(Exception exc)
			{
				Debug.LogWarning ("Loading failed! Exception: " + exc);
			}
			
			return jsonString;
		}

		/// <summary>
		/// Takes a full path, not a folder and file name. File.Delete does not throw for a missing
		/// file.
		/// </summary>
		public static void RemoveFile(string path)
		{
			try
			{
				File.Delete(path);
			}
			catch(Exception exc)
			{
				Debug.LogWarning ("Deleting file failed! Exception: " + exc);
			}
		}
	}
}

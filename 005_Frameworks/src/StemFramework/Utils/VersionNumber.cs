using UnityEngine;

namespace StemFramework.Utils
{
	/// <summary>
	/// Assign 1 object in every scene to be able to see
	/// current version of the game and keep track of
	/// different versions!
	/// </summary>
	public class VersionNumber : ScriptableObject
	{
		public int majorVersion;
		public int minorVersion;
		public int buildNumber;
		public int revision;
	
		public string versionNumber 
		{
			get
			{
				return majorVersion + "." + minorVersion + "." + buildNumber + "." + revision;
			}
		}

		private static VersionNumber _instance = null;

		public static VersionNumber Instance 
		{
			get 
			{
				if (_instance == null) 
				{
					// This stays null if the asset is missing, so the load is retried on each
					// access.
					_instance = Resources.Load ("Data/VersionNumber") as VersionNumber;
				}
				return _instance;
			}
		}
	}
}

/*
 * Settings asset with feature toggles and service identifiers. It is loaded from Resources at
 * Data/GSLSettings on first access and cached; Instance returns null if that asset is missing or
 * of another type.
 */
using UnityEngine;

namespace StemFramework
{
	public class GSLSettings : ScriptableObject 
	{
		public bool enableGSL;

		public bool enableAnalytics;
	
		public bool enableEntitlementsCheck;

		public string authenticationServerUrl;

		public string entitlementId;

		public string localyticsAppId;

		private static GSLSettings _instance = null;

		public static GSLSettings Instance
		{
			get 
			{   
				if (_instance == null) 
				{
					_instance = Resources.Load ("Data/GSLSettings") as GSLSettings;
				}
				return _instance;
			}
		}
	}
}

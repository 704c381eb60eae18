/*
 * Maps application names to URL schemes read from AllAppURLSchemes.json in the StreamingAssets
 * GSLConfig folder. GetAllURLsTable decodes that file once with MiniJSON and caches the Hashtable,
 * and the public lookups read through it and lowercase the values they return. GetMyURLScheme
 * looks up the application name from GSLInitWrapper's regional configuration, so that
 * configuration must be loaded first.
 */
using System;
using System.Collections;
using System.IO;

namespace Veldarix.ApplicationLauncher
{
	public class GSLURLScheme
	{
		private static ArrayList cachedURLList = null;

		private static Hashtable cachedURLTable = null;

		public static ArrayList GetAllURLSchemes()
		{
			if( cachedURLList == null)
			{
				Hashtable allURLs = GetAllURLsTable();

				if( allURLs != null)
				foreach(string value in allURLs.Values)
				{
					// The list is created only once a value exists, so an empty table leaves it
					// null and it is rebuilt on the next call.
					if( cachedURLList == null)
					{
						cachedURLList = new ArrayList();
					}
					cachedURLList.Add(value.ToLower());
				}
			}
			if( cachedURLList == null || cachedURLList.Count == 0)
			{
				GSLDebug.LogError("Format of URLSchemes.json may be incorrect or file does not exist.");
			}
			return cachedURLList;
		}

		public static string GetURLScheme(string applicationName)
		{
			string retVal = null;
			Hashtable allURLs = GetAllURLsTable();
			if( allURLs != null && allURLs.Contains(applicationName))
			{
				retVal = allURLs[applicationName] as string;
				retVal = retVal.ToLower();
			}
			else
			{
				GSLDebug.LogError("ERROR:URLScheme did not find a URL scheme for " + applicationName + " in StreamingAssets/GSLConfig/AllAppURLSchemes.json");
			}

			return retVal;
		}

        public static string GetMyURLScheme()
        {
            // This only logs; the lookup still runs.
            if (!GSLInitWrapper.hasEverLoggedIn)
            {
                GSLDebug.LogError("GetURLScheme/GetMyURLScheme was called before the config files have been loaded! Wait until GSLInitWrapper.hasEverLoggedIn returns true before calling.");
            }
            return GetURLScheme(GSLInitWrapper.GSLRegionalConfiguration.applicationName);
        }
        
        private static Hashtable GetAllURLsTable()
		{
			if( cachedURLTable == null)
			{
				string[] streamingAssetPath = Directory.GetFiles(UnityEngine.Application.streamingAssetsPath + "/GSLConfig", "AllAppURLSchemes.json");
				string text = null;
				if( streamingAssetPath.Length > 0)
				using (StreamReader sr = new StreamReader(streamingAssetPath[0]))
				{
					text = sr.ReadToEnd();
				}
				// A result that is not a Hashtable leaves the cache null, so the file is read
				// again next time.
				cachedURLTable = MiniJSON.jsonDecode(text) as Hashtable;
				
			}
			return cachedURLTable;
		}
	}
}

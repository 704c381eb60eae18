using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Loads string files in automap format and serves as a central location for all values in the file.
/// See GUIOptionsCallback for an example use case.
/// </summary>
public static class GSLLocalizationManager
{
	static Dictionary<string,GSLLocalizationProvider> localizationProviderDictionary = new Dictionary<string,GSLLocalizationProvider>();
	static GSLLocalizationProvider.LanguageSuffix language = GSLLocalizationProvider.LanguageSuffix.en; // Default value


	#if UNITY_IOS
	[DllImport ("__Internal")]
	private static extern void setLanguageUnity(string languageCode);
	#endif


	/// <summary>
	/// Gets the localization provider.
	/// </summary>
	/// <returns>The localization provider.</returns>
	/// <param name="tableName">Name of the automap'd strings file to manage/create</param>
	/// <param name="callback">Callback made when language is changed using GSLLocalizationProvider.SetLanguage</param>
	public static GSLLocalizationProvider GetLocalizationProvider(
		string tableName, GSLLocalizationCallback callback)
	{
		return GetLocalizationProvider(tableName, language, callback);
	}

	/// <summary>
	/// Gets the localization provider.
	/// </summary>
	/// <returns>The localization provider.</returns>
	/// <param name="tableName">Name of the automap'd strings file to manage/create</param>
	/// <param name="language">The starting language to load</param>
	/// <param name="callback">Callback made when language is changed using GSLLocalizationProvider.SetLanguage</param>
	public static GSLLocalizationProvider GetLocalizationProvider(
		string tableName, GSLLocalizationProvider.LanguageSuffix language, GSLLocalizationCallback callback)
	{
		GSLLocalizationProvider localizationProvider = null;
		
		//return the provider from the dictionary
		if (localizationProviderDictionary.ContainsKey(tableName))
		{
			localizationProvider = localizationProviderDictionary[tableName];
			localizationProvider.UpdateCallback(callback);
		}
		else //create a new provider and store in the dictionary
		{
			localizationProvider = new GSLLocalizationProvider(tableName, language, callback);
			localizationProviderDictionary.Add(tableName, localizationProvider);
		}
		
		return localizationProvider;		
	}
	

	/// <summary>
	/// Sets the startup language for all managed string providers.
	/// Must be called *before* SDK is loaded. (i.e. in initial unity scene)
	/// This calls all the individual GSLLocalizationProvider.SetLanguage
	/// </summary>
	/// <param name="languageCode">Language code in lowercase, e.g."en"</param>
	public static void SetLanguage(string languageCode)
	{
		languageCode = languageCode.ToLower();
		
		GSLLocalizationProvider.LanguageSuffix languageEnum;
		if (!Enum.TryParse(languageCode, out languageEnum))
		{
			GSLDebug.LogError("GSLLocalizationManager.SetLanguage: unsupported language " + languageCode);
			return;
		}
		
		//Update all the localization providers
		foreach(KeyValuePair<string,GSLLocalizationProvider> providerPair in localizationProviderDictionary)
		{
			GSLLocalizationProvider provider = providerPair.Value;
			provider.SetLanguage(languageEnum);
		}
		
		language = languageEnum;
		
		#if UNITY_IOS
		setLanguageUnity(languageCode);
		#endif
	}

	public static string getCurrentLanguage()
	{
			return language.ToString ();
	}
}

using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;

/// <summary>
/// Loads one table's translations for a single language at a time and reloads them in place when
/// the language changes.
/// </summary>
public class GSLLocalizationProvider {
	const string relativePathToTranslations = "/GSLLocalization";
	const string translationFileExtention = ".strings";

	GSLLocalizationCallback callback = null;	
	string tableName = null;
	
	/// <summary>
	/// All translations from the table loaded as key: String value: LocalizedString
	/// </summary>
	Dictionary<string,string> translations = null;
	
	/// <summary>
	/// The member names double as the file suffixes and as the codes
	/// GSLLocalizationManager.SetLanguage accepts after lowercasing.
	/// </summary>
	public enum LanguageSuffix {en, es};
	

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="tableName">Name of the language automap tableName-language.strings</param>
	/// <param name="language">The language to load</param>
	public GSLLocalizationProvider(string tableName, LanguageSuffix language, GSLLocalizationCallback callback)
	{
		this.callback = callback;
		this.tableName = tableName;
		translations = GetTranslationsForLanguage(language);
	}
	
	public void UpdateCallback(GSLLocalizationCallback newCallback)
	{
		if (newCallback != callback)
			callback = newCallback;
	}
		
	public void SetLanguage(LanguageSuffix language)
	{
		translations = GetTranslationsForLanguage(language);
		// The callback is invoked without a null check, so one must be set before any language
		// change; the flag is false when the file was missing.
		callback.OnLanguageUpdated(language.ToString(), translations != null);
	}

	
	/// <summary>
	/// Loads the localized file. Returns a Dictionary of keys mapped to values, 
	/// or null if table does not exist.
	/// 
	/// Includes code to cleanup comments. See onde source for code to handle C# '//' or '/**'
	/// 
	/// </summary>
	/// <returns>The translations for a language.</returns>
	/// <param name="language">Language.</param>
	Dictionary<string,string> GetTranslationsForLanguage(LanguageSuffix language)
	{	
		// For table "menu" in es this is streamingAssetsPath + "/GSLLocalization/menu-es.strings".
		string fullPath = Application.streamingAssetsPath+relativePathToTranslations+"/"+tableName+"-"+language.ToString()+translationFileExtention;
		
		if(!File.Exists(fullPath))
		{
			GSLDebug.LogError ("GSLLocalizationProvider::GetTranslationsForLanguage - Cannot find language file " + fullPath + ", localization is BROKEN!");
			// A null table makes every lookup fall back to its alternate value.
			return null;
		}
		
		string textFile = File.ReadAllText (fullPath);

		// Comments are stripped first so commented-out entries are never split into pairs.
		textFile = ClearCommentsFromString(textFile);
		
		string[] seps = {"\n"};//split line ok for ios and android.
		string[] messages = textFile.Split (seps, StringSplitOptions.RemoveEmptyEntries);
		
		Dictionary<string,string> localeData = new Dictionary<string, string>();
		
		string[] quoteSeps = {"\""};
		
		foreach (string message in messages){
			// A line like "hi" = "Hola"; splits on quotes into ["hi", " = ", "Hola", ";"]: key at
			// 0, value at 2.
			string[] pair = message.Split(quoteSeps, StringSplitOptions.RemoveEmptyEntries);
			
			if (pair.Length < 3)
				continue;
			
			// The first occurrence of a key wins; later ones are only logged when their value
			// differs.
			if (localeData.ContainsKey(pair[0]))
			{
				if (!localeData[pair[0]].Equals(pair[2]))
				{
					GSLDebug.LogError("Duplicate entry for key found in " + fullPath + ", with different values! Key is: " + pair [0]);
				}
			}
			else
				localeData.Add(pair[0], pair[2]);
		}
		
		return localeData;			
	}
	
	
	/// <summary>
	/// A C# comment remover as a regex function.
	/// https://stackoverflow.com/questions/3524317/regex-to-strip-line-comments-from-c-sharp/3524689#3524689
	/// Loaded comments could conceivably break the auto value finder. Better safe than sorry here.
	/// </summary>
	/// <returns>The cleared string.</returns>
	/// <param name="text">Text.</param>
	string ClearCommentsFromString(string text)
	{
		string blockComments = @"/\*(.*?)\*/";
		string lineComments = @"//(.*?)\r?\n";
		string strings = @"""((\\[^\n]|[^""\n])*)""";
		string verbatimStrings = @"@(""[^""]*"")+";

		string old = text;
		
		// Quoted strings match as whole tokens and come back unchanged, so a "//" inside a value
		// is not taken for a comment.
		string regexStr = blockComments + "|" + lineComments + "|" + strings + "|" + verbatimStrings;
		MatchEvaluator whichRegex = delegate (Match me) {
				// The line-comment pattern consumes the line break, so a newline is put back to
				// keep the next entry on its own line.
				if (me.Value.StartsWith("/*") || me.Value.StartsWith("//"))
				{
					if (me.Value.StartsWith("//"))
						return Environment.NewLine;
					else
						return "";
				}
				else
					return me.Value;
		};
		string decommentedStr = Regex.Replace(old, regexStr, whichRegex, RegexOptions.Singleline);

		text = decommentedStr;	
		
		return text;
	}
		
	/// <summary>
	/// Lookup the specified key and return localized value. If not found, alternateValue is returned.
	/// </summary>
	/// <param name="key">string lookup key</param>
	public string GetLocalizedValue(string key)
	{
		return GetLocalizedValue (key, key);
	}

	public string GetLocalizedValue(string key, string alternateValue)
	{
		String value = alternateValue;
		if (translations != null && translations.ContainsKey (key)) 
		{
			value = translations[key];
		}
		else
		{
			GSLDebug.Log ("GSLLocalizationProvider::GetLocalizedValue - Cannot locate key: " + key + ", will return alternateValue!");
		}
		
		return value;
	}

	public GSLLocalizationCallback getCallback()
	{
		return callback;
	}

}

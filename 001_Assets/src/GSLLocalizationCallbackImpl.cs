/// <summary>
/// Notifies callers of changes in the selected language in the GSL Overlay.
/// </summary>
public class GSLLocalizationCallbackImpl : GSLLocalizationCallback {
	
	/// <summary>
	/// Explicit implementation, callable only through a GSLLocalizationCallback reference; a failed
	/// load is only logged.
	/// </summary>
	void GSLLocalizationCallback.OnLanguageUpdated (string languageCode, bool loadingSuccessful)
	{
		GSLDebug.Log ("GSLD Unity GSLLocalizationCallback.OnLanguageUpdated: languageCode: " + languageCode + " loadingSuccessful: " + loadingSuccessful);
	}
}

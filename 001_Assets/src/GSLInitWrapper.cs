using System;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

//
// This script is only designed to abstract the creation of a GSL object and call the initUnityO method.
// If you need to call additional GSL methods on the object you create, or want to allow others to do
// so, then you should not use this script.
//

public class GSLInitWrapper : MonoBehaviour
{
    /// <summary>
    /// Inspector defaults, used only when no cached or streaming bundle loads. The static fields
    /// below hold the configs actually in use.
    /// </summary>
    public GSLGlobalConfig _GSLGlobalConfiguration = null;
    public GSLRegionalConfig _GSLRegionalConfiguration = null;
    public const string globalAssetBundleName = "gslglobalconfig_ios";
    public const string regionalAssetBundleName = "gslregionalconfig_ios";
    private string globalConfigURL = "https://config.vendor.example/games/config/ios/consumer/";
    /// <summary>
    /// Built in Awake from globalConfigURL, after LoadGSLConfigs may have replaced that URL.
    /// </summary>
    private string regionalConfigURL;
    private bool isUpdatingConfigs = false;
	public bool deleteConfigPersistentCacheOnDebugLaunch = true;

    public const string launchGameKeyName = "LaunchGames";
    public const string launchGameBucketName = "LaunchGameBucket";
    
    static private string _GSLType = "Unknown";

    public GameObject VeldarixAgeGatePrefab;
    public static GameObject VeldarixAgeGatePrefabStatic;
    public GameObject STExternalsPrefab;
    public static GameObject STExternalsPrefabStatic;

    public static string appVersion = "";
    public static string authenticationURL = "";
    public static bool bDisableGSLAndUseStorageStub = false;
    public static string entitlementId = null;
    public static GSLGlobalConfig GSLGlobalConfiguration = null;
    public static GSLRegionalConfig GSLRegionalConfiguration = null;
    /// <summary>
    /// Set by LoadGSLConfigs when the global signature check fails. Init consumes it once to force
    /// a download.
    /// </summary>
    private static bool assumeGlobalConfigInvalid = false;
    public static string cohortConfigServerURL = "http://203.0.113.10:8080/config-locator/config/locate";
    private static List<GameObject> gameObjectsToBeActivatedOnGSLLoginSuccess = new List<GameObject>();
    public delegate void GSLCallbackNotification(string message);
    /// <summary>
    /// Starts with an empty delegate, so invoking it with no listeners does nothing.
    /// </summary>
    public static GSLCallbackNotification extraGSLCallbackNotifications = delegate(string param) { };
    private static string cohortGlobalConfigFileLocation = null;
    private static string cohortRegionalConfigFileLocation = null;

    private static string trueCallbackGameObjectName;
    private static string trueCallbackMethodName;
    private static GameObject trueCallbackObject;

    public static string ageGateKeyName = "IsProtected";
    public static string ageGateBucketName = "GSLProfile";

    public static GSLGlobalConfig.ForcedRestartType forceRestartType = GSLGlobalConfig.ForcedRestartType.FRT_ForceRestart;
    public static GSLGlobalConfig.ForcedUpdateType forceUpdateType = GSLGlobalConfig.ForcedUpdateType.FUT_ForceRestart;

    /// <summary>
    /// The first instance to wake. Init and the mocks dereference it, so one instance must have run
    /// Awake before they are called.
    /// </summary>
    private static GSLInitWrapper instance = null;
    /// <summary>
    /// Callback target saved by Init so that Init can be re-run after a config download or a
    /// forced-update prompt.
    /// </summary>
    private static String originalInitGOName = null;
    private static String originalMethodName = null;

    public static bool hasEverLoggedIn = false;

    [DllImport("__Internal")]
    private static extern bool isDebugBuild ();

    [DllImport("__Internal")]
    private static extern int initUnityO(string gameObjectNameStr, string methodNameStr, string keychainObjectName, string keychainMethodName);
    [DllImport("__Internal")]
    private static extern void disableAndUseStorageStubUnity();
    [DllImport("__Internal")]
    private static extern void disableEventingUnity();
    [DllImport("__Internal")]
    private static extern void useStorageStubUnity();
    [DllImport("__Internal")]
    private static extern void setAuthenticationServerUrlUnity(string URL);
    [DllImport("__Internal")]
    private static extern void setEntitlementIdUnity(string entitlementId);
    [DllImport("__Internal")]
    private static extern string getEntitlementIdUnity();
    [DllImport("__Internal")]
    private static extern void launchAppUnity(string appURL);
    [DllImport("__Internal")]
    private static extern void acknowledgeStateChangeUnity(string appURL);
    [DllImport("__Internal")]
    private static extern void setReportedGSLType(string type);
    [DllImport("__Internal")]
    private static extern void warnOnMismatchedACSVersion(string version);
    [DllImport("__Internal")]
    private static extern void forceRestartPromptUnity(string reason);
    [DllImport("__Internal")]
    private static extern void forceRestartUnity(string reason);
    [DllImport("__Internal")]
    private static extern string getVendorIdentifier ();
    [DllImport("__Internal")]
    private static extern string getiOSVersionUnity();
    [DllImport("__Internal")]
    private static extern string getiOSDeviceTypeUnity();
    [DllImport("__Internal")]
    private static extern string getiOSBuildNumberUnity();
    [DllImport("__Internal")]
    private static extern string getGameVersionUnity();

    public static void RegisterForGSLCallbackNotification(GSLCallbackNotification notification)
    {
        extraGSLCallbackNotifications += notification;
    }
    
    public static void DeregisterForGSLCallbackNotification(GSLCallbackNotification notification)
    {
        extraGSLCallbackNotifications -= notification;
    }

    //
    // Unity Methods
    //

    void Awake ()
    {
        // Later instances still load configs and start their own coroutine, but the static methods
        // do not use them.
        if (instance == null) {
            instance = this;
        }

        VeldarixAgeGatePrefabStatic = VeldarixAgeGatePrefab;
        STExternalsPrefabStatic = STExternalsPrefab;

        // Instantiates only when no object with this name exists, so a scene that already holds
        // one keeps it.
        GameObject stExternalsPrefabInstance = GameObject.Find("STExternalPrefab");
        if(stExternalsPrefabInstance == null && STExternalsPrefabStatic != null)
            Instantiate(STExternalsPrefabStatic);
        else if(STExternalsPrefabStatic == null)
            GSLDebug.LogError("Missing STExternalsPrefab reference in GSLWrapper's GSLInitWrapper!");

        // Must run before LoadGSLConfigs so that stale downloaded bundles are not loaded. The
        // loader then falls back to StreamingAssets or the inspector defaults.
        if(deleteConfigPersistentCacheOnDebugLaunch) {
            ClearConfigCache();
        }

        // Load configs from local memory, download new ones if available
        LoadGSLConfigs();

        string bundleId = GSLLoginWrapper.getBundleId();
        GSLDebug.Log("BundleID: " + bundleId);
        // Order matters here, because LoadGSLConfigs has already replaced globalConfigURL with the
        // config's server URL if the signature checked out. Example: base "base/" and bundle id
        // "Com.Game.App" give "base/com.game.app/".
        globalConfigURL = globalConfigURL.ToLower();
        regionalConfigURL = globalConfigURL + bundleId.ToLower() + "/";
        StartCoroutine(GSLConfigUpdate());
    }

    //
    // Helper Methods
    //

    /*
     * This method will clear the GSL Configuration asset bundles that are cached in Application.persistentDataPath/GSLConfig/AssetBundles/
     * and then remove those directories. It skips everything if Application.persistentDataPath/GSLConfig/ does not exist.
     */
    public static void ClearConfigCache()
    {
        // File.Delete does not throw on a missing file, but Directory.Delete is non-recursive. Any
        // other file left in either folder, or a missing AssetBundles folder, makes it throw.
        // Children are removed before the parent for that reason.
        if (System.IO.Directory.Exists (Application.persistentDataPath + "/GSLConfig/")) {
            //remove the bundles and their hashes
            System.IO.File.Delete(Application.persistentDataPath + "/GSLConfig/AssetBundles/" + globalAssetBundleName);
            System.IO.File.Delete(Application.persistentDataPath + "/GSLConfig/AssetBundles/" + globalAssetBundleName + ".sha256");
            System.IO.File.Delete(Application.persistentDataPath + "/GSLConfig/AssetBundles/" + regionalAssetBundleName);
            System.IO.File.Delete(Application.persistentDataPath + "/GSLConfig/AssetBundles/" + regionalAssetBundleName + ".sha256");
            System.IO.Directory.Delete (Application.persistentDataPath + "/GSLConfig/AssetBundles/");
            System.IO.Directory.Delete (Application.persistentDataPath + "/GSLConfig/");
        }
        GSLDebug.Log("Done deleting persistent GSL config cache.");
    }

    /// <summary>
    /// Before the first login the object is queued and later activated by CallbackHandler. After
    /// the first login it is activated at once.
    /// </summary>
    public static  void RegisterGameObjectForActivationOnGSLLoginSuccess( GameObject go )
    {
        // If we've already logged in, set it active
        if( hasEverLoggedIn )
        {
            go.SetActive( true );
        }
        // Store for later
        else
        {
            gameObjectsToBeActivatedOnGSLLoginSuccess.Add( go );
        }
    }

    //
    // Internal Methods
    //

    IEnumerator GSLConfigUpdate()
    {
        // Ends at once; no config download happens at startup.
        GSLDebug.LogWarning("GSL_NOASSETDOWNLOADS is enabled, not downloading configs.");
        yield break;
    }

    // Ask cohort server for the global configuration and regional configuration file locations
    private IEnumerator GetCohortConfigURLs()
    {
        // Requires GSLRegionalConfiguration to be loaded, because its cohort identifier is sent.
        // On a usable reply, the returned locations replace the default per-bundle URL in
        // DownloadAndCacheConfig. A missing key keeps the location stored before, and a non-string
        // value stores null.
        GSLDebug.Log("Getting config URLs from cohort server");

        string deviceId = GetVendorIdentifier ();
        System.Text.StringBuilder sb = new System.Text.StringBuilder ("{\n");
        sb.Append ("\t\"deviceId\":");
        sb.Append ("\"" + deviceId + "\",\n");
        string bundleId = GSLLoginWrapper.getBundleId();
        sb.Append ("\t\"game\":");
        sb.Append ("\"" + bundleId + "\",\n");
        string iOSVersion = GetiOSVersion ();
        sb.Append ("\t\"osVersion\":");
        sb.Append ("\"" + iOSVersion + "\",\n");
        string cohortIdentifier = GSLInitWrapper.GSLRegionalConfiguration.cohort.identifier;
        sb.Append ("\t\"cohort\":");
        sb.Append ("\"" + cohortIdentifier + "\",\n");
        string gameVersion = GetGameVersion ();
        sb.Append ("\t\"gameVersion\":");
        sb.Append ("\"" + gameVersion + "\",\n");
        string deviceType = GetiOSDeviceType ();
        sb.Append ("\t\"deviceType\":");
        sb.Append ("\"" + deviceType + "\",\n");
        string buildNumber = GetiOSBuildNumber ();
        sb.Append ("\t\"buildNumber\":");
        sb.Append ("\"" + buildNumber + "\",\n");
        sb.Append ("\t\"gslVersion\":");
        sb.Append ("\"6.0.25\"\n");
        sb.Append ("}\n");
        string jsonRequestString = sb.ToString ();
        GSLDebug.Log ("String we are sending to the cohort config server:\n" + jsonRequestString);

        GSLDebug.Log("cohortConfigServerURL is: " + cohortConfigServerURL);

        Dictionary <string,string>header= new Dictionary<string, string>();
        header.Add("Content-Type", "application/json");
        var www = new WWW (cohortConfigServerURL, System.Text.Encoding.UTF8.GetBytes(jsonRequestString), header);
        // Polls once per frame until the request completes.
        while( !www.isDone )
        {
            yield return null;
        }

        string text = www.text;
        GSLDebug.Log ("Cohort server response:\n" + text);
        // An empty error string is treated as success, the same as null.
        if( ( www.error == null || www.error == "" ) && text != null ) {
            Hashtable decodedJSON = Veldarix.MiniJSON.jsonDecode (text) as Hashtable;
            if (decodedJSON != null )
            {
                if(decodedJSON.ContainsKey("globalConfig")) {
                    cohortGlobalConfigFileLocation = decodedJSON["globalConfig"] as String;
                    GSLDebug.Log("Cohort server says global config URL is: " + cohortGlobalConfigFileLocation);
                } else {
                    GSLDebug.LogError("Error trying to find the global config URL in the cohort server response!");
                }

                if(decodedJSON.ContainsKey("regionalConfig")) {
                    cohortRegionalConfigFileLocation = decodedJSON["regionalConfig"] as String;
                    GSLDebug.Log("Cohort server says regional config URL is: " + cohortRegionalConfigFileLocation);
                } else {
                    GSLDebug.LogError("Error trying to find the regional config URL in the cohort server response!");
                }

            } else {
                GSLDebug.Log("Error trying to decode cohort server response, using default config URLs!");
            }

        } else {
            GSLDebug.Log("Error trying to download the config URLs from the cohort server, using default URLs! Error:\n" + www.error);
        }
    }

    private static string GetGameVersion()
    {
        return Application.version;
    }

    private static string GetiOSVersion()
    {
        return "Not iOS";
    }

    private static string GetiOSDeviceType()
    {
        return "Not iOS";
    }

    private static string GetiOSBuildNumber()
    {
        return "Not iOS";
    }

    private IEnumerator DownloadConfigsAndRestart(bool updateGlobalConfig, bool updateRegionalConfig)
    {
        // Downloads run one after another, global first. A failed download still reaches the
        // restart step below.
        if(updateGlobalConfig) {
            yield return DownloadAndCacheConfig(GSLInitWrapper.GSLGlobalConfiguration.nameOfAssetBundle, globalConfigURL, cohortGlobalConfigFileLocation);
        }

        if(updateRegionalConfig) {
            yield return DownloadAndCacheConfig(GSLInitWrapper.GSLRegionalConfiguration.nameOfAssetBundle, regionalConfigURL, cohortRegionalConfigFileLocation);
        }

        GSLDebug.Log("ForceRestartType: " + GSLInitWrapper.forceRestartType);
        // With the default FRT_ForceRestart the app exits and picks up the new bundles on the next
        // launch.
        if(GSLInitWrapper.forceRestartType == GSLGlobalConfig.ForcedRestartType.FRT_ForceRestart) {
            GSLDebug.Log("Exiting due to new configs being downloaded!");
            forceRestartPromptUnity("Exiting due to new configs being downloaded!");
        } else if(GSLInitWrapper.forceRestartType == GSLGlobalConfig.ForcedRestartType.FRT_BlockWithPrompting) {
            // RestartPromptHandler is named as a string here, so renaming that method breaks the
            // prompt.
            GSLUtility.showPromptUserForManualRestart( this.gameObject.name, "RestartPromptHandler", GSLInitWrapper.GSLGlobalConfiguration.restartRequiredTitle, GSLInitWrapper.GSLGlobalConfiguration.restartRequiredMessage );
        } else {
            // Reload configuration from local memory
            LoadGSLConfigs (true);

            // Retry GSL intitalization
            isUpdatingConfigs = false;
            // The values are copied before being cleared because Init receives the copies. Init
            // stores them again before validating.
            if ( originalInitGOName != null && originalMethodName != null ) {
                string tempOriginalInitGOName = originalInitGOName;
                string tempOriginalMethodName = originalMethodName;
                // Reset these since Init will recheck if it needs to download new configs before working
                originalMethodName = null;
                originalInitGOName = null;
                // Passes false so the forced-update version check runs on the retry. Init
                // re-validates both configs and can start another download if a bundle still
                // fails.
                Init(tempOriginalInitGOName, tempOriginalMethodName, false);
            }
        }
    }

    private void RestartPromptHandler( string message )
    {
        // Shows the same prompt again whatever the reply, so the user cannot get past it while the
        // type is FRT_BlockWithPrompting.
        if( forceRestartType == GSLGlobalConfig.ForcedRestartType.FRT_BlockWithPrompting )
        {
            GSLUtility.showPromptUserForManualRestart( this.gameObject.name, "RestartPromptHandler", GSLGlobalConfiguration.restartRequiredTitle, GSLGlobalConfiguration.restartRequiredMessage );
        }
    }

    private IEnumerator DownloadAndCacheConfig(string nameOfAssetBundle, string configURL, string cohortConfigFileLocation, byte[] optionalHash = null)
    {
        // Download the configuration's asset bundle's hash
        byte[] hash = optionalHash;
        // A cohort location replaces the whole URL, not just the base. The hash is fetched from
        // that URL plus ".sha256".
        string configFileURL = configURL + nameOfAssetBundle;
        if( cohortConfigFileLocation != null) {
            configFileURL = cohortConfigFileLocation;
        }
        // A supplied hash skips the hash request. If the hash cannot be fetched, nothing is
        // downloaded or written.
        if(hash == null) {
            var wwwHashTask = new WWW (configFileURL + ".sha256");
            while( !wwwHashTask.isDone )
            {
                yield return null;
            }
            if(wwwHashTask.error != null) {
                GSLDebug.Log("Error trying to download the regional hash value from the server: " + wwwHashTask.error);
            } else {
                hash = wwwHashTask.bytes;
            }
            wwwHashTask.Dispose();
        }

        // Download the configuration if necessary
        if(hash != null) {
            var wwwConfigTask = new WWW (configFileURL);
            while( !wwwConfigTask.isDone )
            {
                yield return null;
            }
            if(wwwConfigTask.error != null) {
                GSLDebug.Log("Error trying to download the config from the server: " + wwwConfigTask.error);
                wwwConfigTask.Dispose();
                yield break;
            }
            // The hash is not compared or verified here; IsConfigValid checks the saved pair
            // later. The bundle is written before its .sha256, and both overwrite any cached
            // copies.
            byte[] configData = wwwConfigTask.bytes;
            wwwConfigTask.Dispose();

            // All files will be saved to Application.persistentPath/GSLConfig/AssetBundles
            string pathToSave = Application.persistentDataPath + "/GSLConfig/AssetBundles/";
            if(!System.IO.Directory.Exists(pathToSave))
            {
                System.IO.Directory.CreateDirectory(pathToSave);
                GSLDebug.Log("Created path: " + pathToSave);
            } else
            {
                GSLDebug.Log("Path " + pathToSave + " already exists.");
            }

            // Save the Config and it's new hash to persistent cache
            System.IO.File.WriteAllBytes(pathToSave + nameOfAssetBundle, configData);
            System.IO.File.WriteAllBytes(pathToSave + nameOfAssetBundle + ".sha256", hash);
            GSLDebug.Log("Downloaded " + nameOfAssetBundle + " config & hash, saved to " + pathToSave);
        }
    }

    private bool DoHashesMatch(byte[] hash1, byte[] hash2)
    {
        // Two null arrays count as equal. Otherwise the lengths and every byte must match, so
        // {1,2} against {1,2,3} is false.
        if(hash1 == null && hash2 == null) {
            return true;
        }
        if(hash1 == null) {
            return false;
        }
        if(hash2 == null) {
            return false;
        }
        if(hash1.Length != hash2.Length) {
            return false;
        }
        for(int i = 0; i < hash1.Length; i++) {
            if(hash1[i] != hash2[i]) {
                return false;
            }
        }
        return true;
    }

    /*
     * This method will load configs from local caching on the persistentDataPath, and fall back to the ones loaded into the streaming
     * assets from the unity editor if those can't be found (because the caching will be cleared if a new build is installed).
     * If new configs are found by Init, this method will be called to reload them from the cache.
     */
    private void LoadGSLConfigs(Boolean forceReload = false)
    {
        // Grab global config the persistent data path first since it may be cached from downloading new asset bundles, then grab the streaming assets one if we can't find it locally
        if(GSLGlobalConfiguration == null || forceReload) {
            // Lookup order is the downloaded copy in persistentDataPath, then the StreamingAssets
            // copy, then the inspector default. Any exception skips straight to the inspector
            // default.
            try {
                // Try loading the global config AssetBundle from locally cached folder
                String pathToLoad = Application.persistentDataPath + "/GSLConfig/AssetBundles/";
                AssetBundle myLoadedAssetBundle = null;
                string globalAssetBundlePath = pathToLoad + globalAssetBundleName;
                if(System.IO.File.Exists(globalAssetBundlePath))
                    myLoadedAssetBundle = AssetBundle.LoadFromFile(globalAssetBundlePath);
                else GSLDebug.Log(globalAssetBundlePath + " does not exist, loading from PersistentData.");

                // If the local one doesn't exist, grab the new cached one from the streaming assets folder. Eventually we may want this to be removed and rely entirely on the remote config providing by FTP
                if(myLoadedAssetBundle == null) {
                    string streamingAssetBundlePath = Application.streamingAssetsPath + "/GSLConfig/AssetBundles/" + globalAssetBundleName;
                    if(System.IO.File.Exists(streamingAssetBundlePath))
                        myLoadedAssetBundle = AssetBundle.LoadFromFile(streamingAssetBundlePath);
                    else GSLDebug.Log(streamingAssetBundlePath + " does not exist.");
                    // The global application config had nothing in it to download, and we're unboxing it for the first time so copy it to persistent memory
                    if (!System.IO.File.Exists(globalAssetBundlePath) && System.IO.File.Exists(streamingAssetBundlePath)) {
                        // The copy puts the bundle and its .sha256 where IsConfigValid looks,
                        // which is only persistentDataPath. If the streaming bundle has no
                        // .sha256, the copied bundle then fails validation instead of counting as
                        // absent.
                        System.IO.Directory.CreateDirectory(pathToLoad);
                        System.IO.File.Copy(streamingAssetBundlePath, globalAssetBundlePath);
                        if(System.IO.File.Exists(streamingAssetBundlePath + ".sha256"))
                            System.IO.File.Copy(streamingAssetBundlePath + ".sha256", globalAssetBundlePath + ".sha256");
                        GSLDebug.Log("There was no global config file in peristent data, so we copied the streaming assets version over (and it's hash).");
                    }
                }

                // We found one, so declare the asset loaded from it, load it, and unload the bundle but keep the assets in memory
                if (myLoadedAssetBundle != null) {
                    // The asset is looked up both with and without the .asset extension.
                    GSLGlobalConfiguration = myLoadedAssetBundle.LoadAsset<GSLGlobalConfig>("Assets/Veldarix_GSL_Wrapper/GSLConfig/GSLGlobalConfig");
                    if(GSLGlobalConfiguration == null)
                        GSLGlobalConfiguration = myLoadedAssetBundle.LoadAsset<GSLGlobalConfig>("Assets/Veldarix_GSL_Wrapper/GSLConfig/GSLGlobalConfig.asset");
                    // Unload(false) keeps the loaded config alive but frees the bundle, so the
                    // bundle can be loaded again on a forced reload.
                    myLoadedAssetBundle.Unload(false);
                }
            } catch (Exception) {
                GSLDebug.Log ("GSLGlobalConfig assetBundle not found in StreamingAssets/GSLConfig/AssetBundles/. Going to use the local global config instead.");
            }
            
            // We didn't find a server or local cached asset bundle, so use the in-app default config
            if(GSLGlobalConfiguration == null) {
                GSLGlobalConfiguration = _GSLGlobalConfiguration;
            }
            // Give it the asset bundle name so we know where to save it if gsl changes it later
            if(GSLGlobalConfiguration != null) {
                // Also set on the inspector default, so IsConfigValid checks the cached bundle
                // path. With no cached file there, the default counts as valid.
                GSLGlobalConfiguration.nameOfAssetBundle = globalAssetBundleName;
            }
        }

        // Grab regional config from the persistent data path first since it may be cached from downloading new asset bundles, then grab the streaming assets one if we can't find it locally
        if(GSLRegionalConfiguration == null || forceReload) {
            try {
                // Try loading the regional config AssetBundle from locally cached folder
                String pathToLoad = Application.persistentDataPath + "/GSLConfig/AssetBundles/";
                AssetBundle myLoadedAssetBundle = null;
                string regionalAssetBundlePath = pathToLoad + regionalAssetBundleName;
                if(System.IO.File.Exists(regionalAssetBundlePath))
                    myLoadedAssetBundle = AssetBundle.LoadFromFile(regionalAssetBundlePath);
                else GSLDebug.Log(regionalAssetBundlePath + " does not exist, loading from PersistentData.");

                // If the local one doesn't exist, grab the new cached one from the streaming assets folder. Eventually we may want this to be removed and rely entirely on the remote config providing by FTP
                if(myLoadedAssetBundle == null) {
                    string streamingAssetBundlePath = Application.streamingAssetsPath + "/GSLConfig/AssetBundles/" + regionalAssetBundleName;
                    if(System.IO.File.Exists(streamingAssetBundlePath))
                        myLoadedAssetBundle = AssetBundle.LoadFromFile(streamingAssetBundlePath);
                    else GSLDebug.Log(streamingAssetBundlePath + " does not exist.");
                    // The regional application config had nothing in it to download, and we're unboxing it for the first time so copy it to persistent memory
                    if (!System.IO.File.Exists(regionalAssetBundlePath) && System.IO.File.Exists(streamingAssetBundlePath)) {
                        System.IO.Directory.CreateDirectory(pathToLoad);
                        System.IO.File.Copy(streamingAssetBundlePath, regionalAssetBundlePath);
                        if(System.IO.File.Exists(streamingAssetBundlePath + ".sha256"))
                            System.IO.File.Copy(streamingAssetBundlePath + ".sha256", regionalAssetBundlePath + ".sha256");
                        GSLDebug.Log("There was no regional config file in peristent data, so we copied the streaming assets version over (and it's hash, if it existed).");
                    }
                }

                // We found one, so declare the asset loaded from it, load it, and unload the bundle but keep the assets in memory
                if (myLoadedAssetBundle != null) {
                    GSLRegionalConfiguration = myLoadedAssetBundle.LoadAsset<GSLRegionalConfig>("Assets/Veldarix_GSL_Wrapper/GSLConfig/GSLRegionalConfig");
                    if(GSLRegionalConfiguration == null)
                        GSLRegionalConfiguration = myLoadedAssetBundle.LoadAsset<GSLRegionalConfig>("Assets/Veldarix_GSL_Wrapper/GSLConfig/GSLRegionalConfig.asset");
                    myLoadedAssetBundle.Unload(false);
                }
            } catch (Exception) {
                GSLDebug.Log ("GSLRegionalConfig assetBundle not found in StreamingAssets/GSLConfig/AssetBundles/. Going to use the local regional config instead.");
            }
            
            // We didn't find a server or local cached asset bundle, so use the in-app default config
            if(GSLRegionalConfiguration == null) {
                GSLRegionalConfiguration = _GSLRegionalConfiguration;
            }
            // Give it the asset bundle name so we know where to save it if gsl changes it later
            if(GSLRegionalConfiguration != null) {
                GSLRegionalConfiguration.nameOfAssetBundle = regionalAssetBundleName;
            }
            GSLDebug.Log("Printing IAP Products found in config");
            if(GSLRegionalConfiguration != null) {
                // The product lists must be non-null here, because this logging runs outside the
                // try.
                foreach(GSLRegionalConfig.IAPProduct item in GSLRegionalConfiguration.consumableProducts) {
                    GSLDebug.Log("RegionalConfigProduct (consumable): " + item.productName);
                }
                foreach(GSLRegionalConfig.IAPProduct item in GSLRegionalConfiguration.nonConsumableProducts) {
                    GSLDebug.Log("RegionalConfigProduct (nonconsumable): " + item.productName);
                }
                foreach(GSLRegionalConfig.IAPProduct item in GSLRegionalConfiguration.subscriptionProducts) {
                    GSLDebug.Log("RegionalConfigProduct (subscription): " + item.productName);
                }
            }
            // Runs only when the regional config is loaded or reloaded.
            if(GSLGlobalConfiguration != null) {
                GSLDebug.Log("Printing out equivalent product ID in GSLGlobalConfiguration.equivalentProductIds");
                foreach(var item in GSLGlobalConfiguration.equivalentProductIds) {
                    GSLDebug.Log("An equivalent map was found in equivalentProductIds");
                    foreach(String productId in item.equivalentProductIds) {
                        GSLDebug.Log("productId in this map: " + productId);
                    }
                }
                GSLDebug.Log("Printing out FeatureGateMaps in GSLGlobalConfiguration.featureGateMaps");

                foreach(var applicationIAPUnlockMap in GSLGlobalConfiguration.featureGateMaps) {
                    GSLDebug.Log("For Application: " + applicationIAPUnlockMap.applicationName);
                    foreach(var iapUnlockMap in applicationIAPUnlockMap.featureProductMaps) {
                        GSLDebug.Log("FeatureGateMap for feature gate " + iapUnlockMap.featureGateName);
                        foreach(var itemName in iapUnlockMap.items) {
                            GSLDebug.Log("Item in feature gate map: " + itemName);
                        }
                    }
                }
            }
        }

        // GSLGlobalConfiguration must be non-null here; with no bundle and no inspector default
        // this line throws. The server URLs and pre-init overrides are taken only after a passing
        // signature check. A forced reload applies the pre-init overrides again.
        if (GSLGlobalConfiguration.IsConfigValid ()) {
            globalConfigURL = GSLGlobalConfiguration.GSLConfigServerURL;
            cohortConfigServerURL = GSLGlobalConfiguration.GSLCohortServerURL;
            GSLGlobalConfiguration.ApplyConfiguration ();
        } else {
            // No flag is set for the regional config, because Init checks it again directly.
            assumeGlobalConfigInvalid = true;
        }
        
        if (GSLRegionalConfiguration.IsConfigValid ()) {
            GSLRegionalConfiguration.ApplyConfiguration ();
        }
    }

//
// Static Methods, Tests and Mocks
//

    // Mock authentication process (and path) where user has credentials/tokens, and therefore will authenticate without showing the login screen.
    public static void InitUser()
    {
        // Each mock sends status strings to CallbackHandler. sessionAvailableNeedsAck also
        // activates queued objects and runs the age-gate and first-launch logic.
        instance.SendMessage("CallbackHandler", "sessionAvailableNeedsAck");
        instance.SendMessage("CallbackHandler", "sessionOnline");
    }
    
    // Mock authentication process (and path) where user has a new credentials/tokens, and therefore won't authenticate without showing the login screen.
    public static void ChangeUser()
    {
        // sessionChangedNeedsAck skips the login-only work in CallbackHandler and is only
        // forwarded.
        instance.SendMessage("CallbackHandler", "sessionChangedNeedsAck");
        instance.SendMessage("CallbackHandler", "sessionOnline");
    }
    
    // Mock authentication process (and path) where authentication would not be possible (network not available or server down).
    public static void SimulateTimeout()
    {
        instance.SendMessage("CallbackHandler", "sessionUnavailableNeedsAck");
    }
    
    // Mock authentication process (and path) which sets the appropraite state of the GSL object, such that when calling getAuthenticationState(), the SDK
    // will think a login has been successful, but has nothing to return onCredentialCallback(). Used by tests that don't care about the login system - just basic platform stuff - and need a way
    // to have a method to call back and resume testing
    public static void LoggedInSameUser()
    {
        instance.SendMessage("CallbackHandler", "sessionAvailableNeedsAck");
        instance.SendMessage("CallbackHandler", "sessionOnline");
    }
    
    // Mock authentication process (and path) which sets the appropraite state of the GSL object, such that when calling getAuthenticationState(), the SDK
    // will think a login has been successful, but has nothing to return onCredentialCallback(). Used by tests that don't care about the login system - just basic platform stuff - and need a way
    // to have a method to call back and resume testing
    public static void LoggedInDifferentUser()
    {
        instance.SendMessage("CallbackHandler", "sessionChangedNeedsAck");
        instance.SendMessage("CallbackHandler", "sessionOnline");
    }

// Register GameObject and Method to Receive Status Change Messages

    public static void registerStatusListener(string gameObjectName, string methodName)
    {
        trueCallbackGameObjectName = gameObjectName;
        trueCallbackMethodName = methodName;
        // GameObject.Find returns only active objects, so the listener must be active when this
        // runs. The reference is cached. If the object is destroyed later, it compares equal to
        // null and status messages are dropped with an error.
        trueCallbackObject = GameObject.Find(trueCallbackGameObjectName);
        if (trueCallbackObject == null) {
            GSLDebug.LogError("Could not find the game object named: " + trueCallbackGameObjectName + " - NOTHING WILL BE ACKNOWLEDGING INIT CALLBACKS, FIX THIS!");
        }
    }

// Disable GSL and Use Storage Stub

    [Obsolete]
    public static void disableGSLAndUseStorageStub()
    {
        bDisableGSLAndUseStorageStub = true;
        disableAndUseStorageStubUnity();
    }

// Disable Event Loggin

    [Obsolete("please don't use this")]
    public static void disableEventing() {
        disableEventingUnity();
    }

    public static void disableEntitlements(bool disable) {
        // Only a disable request is reported; false does nothing.
        if (disable) {
            GSLDebug.LogError("ERROR: disableEntitlements not supported!");
        }
    }

// Use Storage Stub

    [System.Obsolete]
    public static void useStorageStub() {
    }

    public static void CheckAndWarnOnConfigMismatch()
    {
        // Compares IAP product names in both directions. Regional names come from all three
        // product lists. Global names come only from feature gate maps whose applicationName
        // equals the regional one.
        if(GSLGlobalConfiguration == null || GSLRegionalConfiguration == null) {
            GSLDebug.Log("GSLConfigs do not mismatch - one or both are null");
            return;
        }
        // Grab the list of IAP product IDs
        ArrayList regionalProductList = new ArrayList();
        // With useConfig off on one side, that list stays empty, so every name on the other side
        // is reported.
        if(GSLRegionalConfiguration.useConfig) {
            if(GSLRegionalConfiguration.consumableProducts != null)
            foreach(GSLRegionalConfig.IAPProduct item in GSLRegionalConfiguration.consumableProducts) {
                GSLRegionalConfig.IAPProduct itemProduct = item;
                regionalProductList.Add(itemProduct.productName);
            }
            if(GSLRegionalConfiguration.nonConsumableProducts != null)
            foreach(GSLRegionalConfig.IAPProduct item in GSLRegionalConfiguration.nonConsumableProducts) {
                GSLRegionalConfig.IAPProduct itemProduct = item;
                regionalProductList.Add(itemProduct.productName);
            }
            if(GSLRegionalConfiguration.subscriptionProducts != null)
            foreach(GSLRegionalConfig.IAPProduct item in GSLRegionalConfiguration.subscriptionProducts) {
                GSLRegionalConfig.IAPProduct itemProduct = item;
                regionalProductList.Add(itemProduct.productName);
            }
        }
        ArrayList globalProductList = new ArrayList();
        if(GSLGlobalConfiguration.useConfig) {
            foreach(GSLGlobalConfig.ApplicationFeatureGateUnlockMap applicationIAPUnlockMaps in GSLGlobalConfiguration.featureGateMaps) {
                if(applicationIAPUnlockMaps.applicationName == GSLRegionalConfiguration.applicationName) {
                    foreach(GSLGlobalConfig.FeatureGateUnlockMap iapUnlockMap in applicationIAPUnlockMaps.featureProductMaps) {
                        foreach(string item in iapUnlockMap.items) {
                            if(!globalProductList.Contains(item))
                                globalProductList.Add(item);
                        }
                    }
                }
            }
        }
        // Grab the list of IAP products IDs in the debug configuration to check against the configuration
        bool foundMismatch = false;
        // Duplicate regional names are not removed, so a missing name is reported once per
        // occurrence. This only logs, and Init continues either way. On the first Init,
        // GSLDebug.init has not yet run, so the debug flag still has its default of true.
        foreach (string product in regionalProductList) {
            if(!globalProductList.Contains(product)) {
                foundMismatch = true;
                GSLDebug.LogError("ERROR IN GSL IN APP PURCHASE SETUP: \"" + product + "\" appears in the GSLRegionalConfig but not the GSLGlobalConfig!");
            }
        }
        foreach (string product in globalProductList) {
            if(!regionalProductList.Contains(product)) {
                foundMismatch = true;
                GSLDebug.LogError("ERROR IN GSL IN APP PURCHASE SETUP: \"" + product + "\" appears in the GSLGlobalConfig but not the GSLRegionalConfig!");
            }
        }
        if(!foundMismatch) {
            GSLDebug.Log("GSLIAP: Global vs Regional config productNames match.");
        } else {
            GSLDebug.LogError("GSLIAP: Global vs Regional config productNames DO NOT match.");
        }
    }

    private IEnumerator InitAfterConfigUpdate (string gameObjectName, string methodName)
    {
        // Polls each frame, then re-runs Init with the forced-update check enabled.
        while( isUpdatingConfigs )
        {
            yield return null;
        }

        // Game Must Call Init Before Allowing Player to Proceed

        GSLInitWrapper.Init(gameObjectName, methodName);
    }

    /// <summary>
    /// Returns 0 whenever init is deferred or blocked: a config update in progress, a download, a
    /// forced-update prompt, or bad callback names. Otherwise it returns the native init result.
    /// instance and both static configs must be set before the call.
    /// </summary>
    public static int Init(string gameObjectName, string methodName, Boolean disableForcedUpdateVersionCheck = false)
    {
        bool usingConfigs = false;
        if( instance.isUpdatingConfigs ) {
            instance.StartCoroutine( instance.InitAfterConfigUpdate( gameObjectName, methodName ));
            return 0;
        } else {
            originalInitGOName = gameObjectName;
            originalMethodName = methodName;
            Boolean mustDownloadGlobalConfig = false;
            // The flag is cleared first, so the retry after a download reads the signature from
            // disk again.
            if(assumeGlobalConfigInvalid || !GSLGlobalConfiguration.IsConfigValid()) {
                assumeGlobalConfigInvalid = false;
                GSLDebug.LogError("GSLGlobalConfig has been tampered with! We will block the game from starting while we download a new version");
                mustDownloadGlobalConfig = true;
            }
            Boolean mustDownloadRegionalConfig = false;
            if(!GSLRegionalConfiguration.IsConfigValid()) {
                GSLDebug.LogError("GSLRegionalConfig has been tampered with! We will block the game from starting while we download a new version");
                mustDownloadRegionalConfig = true;
            }
            if(mustDownloadGlobalConfig || mustDownloadRegionalConfig) {
                GSLDebug.LogError("One or more configs need to be downloaded! This will block the GSL from continuing.");

                // Init stops here. DownloadConfigsAndRestart either restarts the app or calls Init
                // again with the saved callback target.
                instance.StartCoroutine( instance.DownloadConfigsAndRestart( mustDownloadGlobalConfig, mustDownloadRegionalConfig ) );
                return 0;
            } else {
                // Log the cohort we are using with veldarix event logging
                VeldarixGSL.Events.VeldarixEventLogger eventLogger = VeldarixGSL.Events.VeldarixEventLoggerFactory.getEventLogger();
                eventLogger.setActor( VeldarixGSL.Events.ActorType.USER );
                eventLogger.setAction( VeldarixGSL.Events.ActionType.SETTINGS, "cohort" );
                eventLogger.addState( "cohort", GSLInitWrapper.GSLRegionalConfiguration.cohort.identifier );
                eventLogger.log();

                if (GSLGlobalConfiguration != null || GSLRegionalConfiguration != null) {
                    usingConfigs = true;
                }
                if(!disableForcedUpdateVersionCheck)
                {
                    try{
                        GSLDebug.Log("appVersion:" + GSLLoginWrapper.getApplicationVerson());
                        GSLDebug.Log("GSLRegionalConfiguration.applicationVersion: " + GSLRegionalConfiguration.forcedUpdateMinimumVersion);

                        // System.Version needs 2 to 4 numeric parts. "1" throws ArgumentException
                        // and "1.a" throws FormatException, and both skip the check.
                        System.Version appVersion = new System.Version(GSLLoginWrapper.getApplicationVerson());
                        if(appVersion == null){
                            GSLDebug.Log("There are something wrong in Application.version format. Ignore version checking!!" );
                        }
                        else {
                            System.Version configVersion =  new System.Version(GSLRegionalConfiguration.forcedUpdateMinimumVersion);
                            if(configVersion == null )
                                GSLDebug.Log("There are something wrong in Config.version format. Ignore version checking!!" );

                            else
                            {
                                // A minimum of all zeros turns the check off.
                                if(GSLRegionalConfiguration.forcedUpdateMinimumVersion == "0" || GSLRegionalConfiguration.forcedUpdateMinimumVersion == "0.0" || GSLRegionalConfiguration.forcedUpdateMinimumVersion == "0.0.0")
                                {
                                    GSLDebug.Log("Config.version is 0.0.0. Ignore version checking!!");
                                }else {

                                    GSLDebug.Log("appVersion.CompareTo(configVersion):" + appVersion.CompareTo(configVersion));
                                    // Parts compare numerically, and a missing part counts as
                                    // lower. "1.2" is below "1.10" because 2 < 10, and "1.2" is
                                    // below "1.2.0", so an app at "1.2" against a minimum of
                                    // "1.2.0" gets the prompt.
                                    if(appVersion.CompareTo(configVersion) == -1){
                                        GSLDebug.Log("**********show forced update popup");
                                        GSLUtility.showForcedUpdateAlert(instance.gameObject.name, "HandleNewUpdateAlertCallback");
                                        // Init stops here, and HandleNewUpdateAlertCallback
                                        // resumes it.
                                        return 0;
                                    }
                                }
                            }
                        }
                    }catch(ArgumentException versionException){
                        GSLDebug.Log("Ignore version checking!! Verson parse error: " + versionException);
                    }catch(FormatException versionException){
                        GSLDebug.Log("Ignore version checking!! Verson parse error: " + versionException);
                    }
                }
            }
        }

        // Warn on Mismatch Between Configs
        CheckAndWarnOnConfigMismatch();

        // Set GSLType
        string assumedGSLType = "Unknown";
        assumedGSLType = "Commercial";

        // Forces the flag on just for the banner so it prints in every build, then restores it.
        Boolean originalCachedIsDebugBuild = GSLDebug.cachedIsDebugBuild;
        GSLDebug.cachedIsDebugBuild = true;
        GSLDebug.Log("");
        GSLDebug.Log("GSLWrapper.version: 6.0.25 (" + assumedGSLType + ")");
        GSLDebug.Log("");
        GSLDebug.cachedIsDebugBuild = originalCachedIsDebugBuild;

        setReportedGSLTypeUnity(assumedGSLType);
        warnOnMismatchedGSLVersion("6.0.25");

        Boolean isDebugBuild = UnityEngine.Debug.isDebugBuild;
        // The native flag overrides Unity's value, and GSLDebug gating follows it from here on.
        isDebugBuild = GSLInitWrapper.isDebugBuild();
        GSLDebug.init( isDebugBuild );

        if (!GSLUtility.isValidString (gameObjectName) || !GSLUtility.isValidString (methodName)) {
            GSLDebug.LogError("GSLInitWrapper.Init REQUIRES a valid gameObjectName and methodName for a callback!");
            return 0;
        }
        
        // The caller's object only receives forwarded messages, because native code is pointed at
        // CallbackHandler on this object.
        registerStatusListener (gameObjectName, methodName);

        gameObjectName = instance.gameObject.name;
        methodName = "CallbackHandler";

        GSLDebug.Log("init: Attempting to init Unity for iOS");

        // Passing the keychain callback name is what makes native code call
        // UpdateKeychainCallback, which applies the post-init overrides.
        if (usingConfigs) {
            return initUnityO (gameObjectName, methodName, instance.gameObject.name, "UpdateKeychainCallback");
        } else {
            return initUnityO (gameObjectName, methodName, null, null);
        }
    }

    public void CallbackHandler(string message)
    {
        GSLDebug.Log("GSLInitWrapper.CallbackHandler new GSL status: "+message);
        if (message.Equals ("sessionAvailableNeedsAck")) {
            // The flag is set before the queued objects are activated. A register call made while
            // one of them activates then goes straight to SetActive instead of adding to the list
            // being enumerated.
            hasEverLoggedIn = true;
            foreach( GameObject go in gameObjectsToBeActivatedOnGSLLoginSuccess )
            {
                go.SetActive( true );
            }
            gameObjectsToBeActivatedOnGSLLoginSuccess.Clear();

            // Show Age Gate
            if(VeldarixAgeGatePrefab != null && !IsAgeSetup()) {
                // Shown only when no age value is stored. IsAgeSetup reads storage synchronously.
                Instantiate(VeldarixAgeGatePrefab);
            }

            SaveFirstGameLaunch();
        }
        
        //inform internal GSL client listeners
        if (extraGSLCallbackNotifications != null)
        {
            // Internal listeners are told before the registered game object.
            extraGSLCallbackNotifications(message);
        }
        if (trueCallbackObject != null) {
            trueCallbackObject.SendMessage (trueCallbackMethodName, message);
        } else {
            GSLDebug.LogError("ERROR: GSL did not have an object to send a status change callback to!");
        }
    }

    public static void SaveFirstGameLaunch() {
        // The result arrives asynchronously in OnLoadFirstGameLaunch, which is named as a string
        // here.
        GSLStorageWrapper.loadStringDataAsync(launchGameKeyName, instance.gameObject.name, "OnLoadFirstGameLaunch", null, null, launchGameBucketName, true);
    }

    public void OnLoadFirstGameLaunch(string message)
    {
        // The stored value maps each game version to the time it first launched. An existing
        // version entry is never overwritten, and a null or empty value starts a new map.
        string storedData = message;
        string gameVersion = GetGameVersion();
        // This is the first time we ever launch the game
        if(storedData == null || storedData.Length <= 0) {
            Dictionary<string, string> jsonData = new Dictionary<string, string>();
            jsonData.Add(gameVersion, GetTimestamp(DateTime.Now));
            string newJsonString = Veldarix.MiniJSON.jsonEncode(jsonData);
            GSLStorageWrapper.saveStringDataAsync(launchGameKeyName, newJsonString, null, null, launchGameBucketName, true);
        // We have launched this game or an older version of this game before, but let's make sure it's not the first time this version has launched
        } else {
            Hashtable jsonData = Veldarix.MiniJSON.jsonDecode(storedData) as Hashtable;
            // This is the first time we launch this version, so add it to the dictionary and save it to the cloud
            if(!jsonData.ContainsKey(gameVersion)) {
                jsonData.Add(gameVersion, GetTimestamp(DateTime.Now));
                string newJsonString = Veldarix.MiniJSON.jsonEncode(jsonData);
                GSLStorageWrapper.saveStringDataAsync(launchGameKeyName, newJsonString, null, null, launchGameBucketName, true);
            }
        }
    }

    private static string GetTimestamp(DateTime value)
    {
        // 18 digits of local time: year, month, day, hour, minute and second, then four digits of
        // ten-thousandths of a second.
        return value.ToString("yyyyMMddHHmmssffff");
    }

    /// <summary>
    /// The argument is not used; this only applies the post-init overrides.
    /// </summary>
    public void UpdateKeychainCallback(string e)
    {
        if(GSLGlobalConfiguration != null) {
            GSLGlobalConfiguration.ApplyPostInitConfiguration();
        }
        if(GSLRegionalConfiguration != null) {
            GSLRegionalConfiguration.ApplyPostInitConfiguration();
        }
    }

    private void HandleNewUpdateAlertCallback(string message)
    {
        // "Cancel" exits the app under FUT_ForceRestart. For every type except
        // FUT_ContinueAfterPrompt the alert is shown again whatever the reply.
        if (message == "Cancel") {
            GSLDebug.Log ("Cancel updating.App is going to close");
            if(forceUpdateType == GSLGlobalConfig.ForcedUpdateType.FUT_ForceRestart) {
                forceRestartUnity("Exiting due to new version on appstore - forced update!");
            }
        } else if (message == "Update") {
            GSLDebug.Log ("App is going to appstore to update");
            Application.OpenURL (GSLRegionalConfiguration.iOSAppStore);
        }
        if(forceUpdateType != GSLGlobalConfig.ForcedUpdateType.FUT_ContinueAfterPrompt) {
            GSLUtility.showForcedUpdateAlert (instance.gameObject.name, "HandleNewUpdateAlertCallback");
        } else {
            if ( originalInitGOName != null && originalMethodName != null ) {
                string tempOriginalInitGOName = originalInitGOName;
                string tempOriginalMethodName = originalMethodName;
                // Reset these since Init will recheck if it needs to download new configs before working
                originalMethodName = null;
                originalInitGOName = null;
                // Passes true so the version check that raised this alert is not repeated.
                Init(tempOriginalInitGOName, tempOriginalMethodName, true);
            }
        }
    }

    // This method should never be used in the shipping game, but is incredibly useful for playtesting code, especially with mocks
    public static void skipInit (string gameObjectName, string methodName)
    {
        GSLDebug.Log("** GSLInitWrapper.skipInit **");
        // The object must exist and be active, otherwise SendMessage is called on null.
        GameObject callbackGameObject = GameObject.Find (gameObjectName);
        callbackGameObject.SendMessage (methodName, "sessionAvailableNeedsAck");
        callbackGameObject.SendMessage (methodName, "sessionOnline");
    }
    
    public static void warnOnMismatchedGSLVersion(string version)
    {
        warnOnMismatchedACSVersion (version);
    }
    
    public static void setAuthenticationServerUrl(string URL)
    {
        // Stored even when empty, but only a non-empty string is sent to native code.
        authenticationURL = URL;
        if (authenticationURL == "") {
            GSLDebug.Log("setAuthenticationServerUrl failed: The URL is empty");
            return;
        }
        
        GSLDebug.Log("Attempting to setAuthenticationServerUrl Unity for iOS");
        setAuthenticationServerUrlUnity (URL);
    }

    public static void setEntitlementId(string entitlementId)
    {
        GSLInitWrapper.entitlementId = entitlementId;
        setEntitlementIdUnity(entitlementId);
    }

    public static string getEntitlementId()
    {
        // Reads the native value, not the copy kept by setEntitlementId.
        return getEntitlementIdUnity();
    }

    public static string getForumsUrl()
    {
        return "https://forums.vendor.example";
    }
    
    public static string getEULAUrl()
    {
        return "http://www.vendor.example/user-terms";
    }
    
    public static string getHelpDeskUrl()
    {
        return "https://forums.vendor.example/hub/categories/help";
    }
    
    public static string getForumsConductUrl()
    {
        return "https://forums.vendor.example/hub/categories/conduct";
    }
    
    public static string getPrivacyUrl()
    {
        return "http://www.vendor.example/customer-privacy";
    }
    
    public static void launchApp(string url)
    {
    }
    
    public static void acknowledgeStateChange(string message)
    {
    }
    
    public static void setReportedGSLTypeUnity(string type)
    {
        _GSLType = type;
        setReportedGSLType (type);
    }

    //
    // AGE
    //

    // Default is that ageGating is turned off. However, if ageGating is turned on (enabled) by Game, and there is no cloud saved age gated property yet, then show the age gate
    public static bool IsAgeSetup()
    {
        string ageValue = null;

        try {
            ageValue = GSLStorageWrapper.loadStringData(ageGateKeyName, ageGateBucketName, true);
        } catch ( Exception e ) {
            GSLDebug.LogError("ERROR: TRYING TO SEE IF AGE GATE WAS SET, RAN INTO THIS EXCEPTION: " + e);
            return false;
        }

        // Any stored non-null value counts as set. A read error returns false, so the gate is
        // shown.
        if(ageValue == null) {
            GSLDebug.Log("Age isn't set up yet. GSLInitWrapper should now show the age gate window.");
            return false;
        }

        return true;
    }

    public static string GetVendorIdentifier()
    {
        return "FakeVendorIdentifier";
    }
}

using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Values are pushed into GSLInitWrapper at most once per instance, and only when useConfig is set.
/// A second ApplyConfiguration call still runs the base method but skips everything here.
/// </summary>
public class GSLGlobalConfig : GSLBaseConfig
{
    #region GSL In App Purchases variables

    [Header("GSLConfigServerURL - NO LONGER USED!!!!!!")]
    public string GSLConfigServerURL = "https://cdn.games-studio.example/games/config/ios/consumer/2/";

    //GSL IAP Common - applied to every application
    [Serializable]
    public class ApplicationFeatureGateUnlockMap
    {
        public string applicationName;
        public FeatureGateUnlockMap[] featureProductMaps;
        public FeatureGateUnlockMap[] featureEntitlementMaps;
    }

    [Serializable]
    public class FeatureGateUnlockMap
    {
        public string featureGateName;
        public string[] items;
    }

    //GSL IAP Common - applied to every application
    [Serializable]
    public class EquivalentProductIdMap
    {
        //Products in list will unlock all the feature gates with another product in the list.  Multiple lists are supported.
        public string[] equivalentProductIds;
    }

    #endregion

    #region Configuration instance variables

    //GSL IAP Common - applied to every application
    [Header("GSL In-App Purchases")]
    public ApplicationFeatureGateUnlockMap[] featureGateMaps;
    public EquivalentProductIdMap[] equivalentProductIds; //Not to be used!

    #endregion

    #region Version 1 instance variables

    [Header("Version 1")]
    public String authenticationServerURL = "https://auth.learning-platform.example";
    public bool entitlementsDisabled = false; //with the double negative, this is the new default true. So entitlements will always be checked.

    #endregion

    #region Version 2 instance variables

    [Header("Version 2")]
    public float IAPTokenMinRefreshInterval = 60 * 60.0f;
    public String IAPTokenURL = "http://iap.learning-platform.example:8080/sub-verify/receipt/verify";

    public String RestorePurchasesFAQURL = "http://games-studio.example/restore";
    public String RestorePurchasesFailedMessage = "We are unable to restore your purchases at this time. If you are a subscriber, please click ok to proceed.";
    public String RestorePurchasesFailedOKText = "OK";
    public String RestorePurchasesFailedCancelText = "Cancel";

    public String privacyPolicyURL = "http://www.games-studio.example/terms";
    public String termsOfUseURL = "http://www.games-studio.example/terms";
    public String supportURL = "http://www.games-studio.example";
    public String restoreErrorURL = "http://www.games-studio.example/restore";
    public String viewSubscriptionURL = "http://www.games-studio.example";

    public String videoURL                  = "https://cdn.games-studio.example/games/video/ios/consumer/promovideo/";
    public String assetBundleURL            = "https://cdn.games-studio.example/games/tpui/ios/consumer/";
    public String appLauncherAssetBundleURL = "https://cdn.games-studio.example/games/applauncher/ios/consumer/";

    public int TokenRefreshTimerUpdateIntervalSeconds = 60;

    #endregion

    #region Version 3 variables

    /// <summary>
    /// FRT_Unset is the first member, so it is the zero value and the default for any uninitialized
    /// field. Keep it first.
    /// </summary>
    public enum ForcedRestartType
    {
        FRT_Unset,
        FRT_ForceRestart,
        FRT_BlockWithPrompting,
        FRT_ContinueSilently
    }

    /// <summary>
    /// FUT_Unset is the zero value for the same reason as ForcedRestartType. Reordering would
    /// change what an uninitialized field means.
    /// </summary>
    public enum ForcedUpdateType
    {
        FUT_Unset,
        FUT_ForceRestart,
        FUT_BlockWithPrompting,
        FUT_ContinueAfterPrompt
    }

    [Header("Version 3")]

    // These are set to be "unset" by default forcing programmers to set them.
    // Attempting to set anything to unset  is going to result in NO CHANGE.
    public ForcedRestartType forceRestartType = ForcedRestartType.FRT_Unset;
    public ForcedUpdateType forceUpdateType = ForcedUpdateType.FUT_Unset;

    public String restartRequiredTitle = "Restart Needed!";
    public String restartRequiredMessage = "This app must restart.";
    public String requiredUpdateTitle = "Hey there!";
    public String requiredUpdateMessage = "We released a critical update and need you to update your app before you continue playing.";

    #endregion

    [Header("GSLCohortServer")]
    // GSL Cohort Server
    public string GSLCohortServerURL = "http://203.0.113.10:8080/config-locator/config/locate";

    #region ApplyConfiguration

    public override void ApplyConfiguration()
    {
		// Call base method which will consume native parameter overrides.
		base.ApplyConfiguration();

        //Reflect for the variables since they can change at any time for different applications.
        Type type = this.GetType();
        FieldInfo fieldInfo = null;

        if (useConfig && !hasBeenApplied)
        {
            // The flag is set before any value is pushed. If a later step throws, the instance
            // still counts as applied and will not retry.
            hasBeenApplied = true;

            // configVersion 1 is being deprecated.
            if (configVersion >= 1)       //Old config versions will just use default values if they don't exist.
            {
                // The field is looked up by its string name. Renaming authenticationServerURL
                // makes GetField return null, and the next line throws.
                fieldInfo = type.GetField("authenticationServerURL");
                String test = (String)fieldInfo.GetValue(this);
                GSLDebug.Log("GSLConfig - setting authenticationServerURL to: " + test);
                GSLInitWrapper.setAuthenticationServerUrl(test);
            }

            if (configVersion >= 2)
            {
                // configVersion 2 is being deprecated.
            }

            if (configVersion >= 3)
            {
                // GSLRegionalConfig writes the same two wrapper fields at its version 2. Whichever
                // config applies last wins for any non-Unset value.
                if (forceRestartType != ForcedRestartType.FRT_Unset)
                {
                    GSLInitWrapper.forceRestartType = forceRestartType;
                }
                if (forceUpdateType != ForcedUpdateType.FUT_Unset)
                {
                    GSLInitWrapper.forceUpdateType = forceUpdateType;
                }
            }

        } //if(useConfig)
    } //ApplyConfiguration
    #endregion
} //public class GSLGlobalConfig : GSLBaseConfig

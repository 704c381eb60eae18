using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Per-region values applied once, like GSLGlobalConfig. Several of its steps write the same
/// GSLInitWrapper fields as the global config.
/// </summary>
public class GSLRegionalConfig : GSLBaseConfig
{
    #region Data types

    //GSL IAP Regional - one of these per app regional config.
    [Serializable]
    public class IAPProduct
    {
        public String appleProductId;
        public String googleProductId;
        public String productName;        // For debugging purposes.
    }

    //For cohorts
    [Serializable]
    public class Cohort
    {
        public String identifier;   //What the cohort is listening to
        public String jsonData;     //The cohort parameters i.e.new overridden products

        private Cohort()
        {
            identifier = "None";
            jsonData = "{}";
        }
    }

    #endregion

    #region Configuration instance variables

    //GSL IAP Regional - one of these per app regional config.
    [Header("IAP parameters")]
    public String applicationName;
    public IAPProduct[] consumableProducts;
    public IAPProduct[] nonConsumableProducts;
    public IAPProduct[] subscriptionProducts;
    public Cohort cohort;

    /// <summary>
    /// Built lazily in this order: consumables, then non-consumables, then subscriptions. For
    /// example, 2 + 1 + 3 products give a 6-item list. The cache is only rebuilt while it is empty,
    /// so array edits after the first non-empty read are not seen. If all three arrays are empty,
    /// it rescans on every call. A null array throws in its foreach. Callers get the cached list
    /// itself, so adding to it changes later results.
    /// </summary>
    public List<IAPProduct> allProducts
    {
        get
        {
            if (_allProducts.Count == 0)
            {
                foreach (IAPProduct product in consumableProducts)
                {
                    _allProducts.Add(product);
                }
                foreach (IAPProduct product in nonConsumableProducts)
                {
                    _allProducts.Add(product);
                }
                foreach (IAPProduct product in subscriptionProducts)
                {
                    _allProducts.Add(product);
                }
            }

            return _allProducts;
        }
    }

    private List<IAPProduct> _allProducts = new List<IAPProduct>();

    public String fullFeatureGateName;
    public String singleAppUnlockProduct;
    public String subscriptionAppUnlockProduct;
    public String annualSubscriptionUnlockProduct;

    #endregion

    #region Version 1 variables
    //--Version 1--
    [Header("Version 1")]
    public String entitlementID = "CHANGE ME!";
    /// <summary>
    /// This is read and negated in ApplyConfiguration, so false here sends enabled = true.
    /// </summary>
    public bool entitlementsDisabled = false; //with the double negative, this is the new default true. So entitlements will always be checked.
	#endregion

	#region Version 2 variables
	[Header("Version 2")]
    public GSLGlobalConfig.ForcedRestartType forceRestartTypeOverride = GSLGlobalConfig.ForcedRestartType.FRT_Unset;
    public GSLGlobalConfig.ForcedUpdateType forceUpdateTypeOverride = GSLGlobalConfig.ForcedUpdateType.FUT_Unset;
	#endregion

	#region Version 3 variables
	[Header("Application Version")]
    [Tooltip("If the Application version number is less than this value, it will refuse to run " +
             "and will launch the user to the app store.")]
    public String forcedUpdateMinimumVersion = "0.0.0";

    [Header("Store URL")]
    public String iOSAppStore = "";
    public String GooglePlay = "";

    // Moved from GSLGlobalConfig.cs in version 3.
    [Header("Version 3")]
	public String privacyPolicyURLOverride = "";
	public String termsOfUseURLOverride = "";
	public String supportURLOverride = "";
	public String restoreErrorURLOverride = "";
    public String viewSubscriptionURLOverride = "";
    public String videoURLOverride = "";
    public String assetBundleURLOverride = "";
    public String appLauncherAssetBundleURLOverride = "";

    // GSL Cohort Server
    public String cohortServerURLOverride = "";

    [Header("Renbetec UI")]
	public Sprite launchButtonIcon;
	public Color launchButtonBackgroundColor;
	#endregion

    #region ApplyConfiguration

    public override void ApplyConfiguration()
    {
        // Consume all the native parameter overrides on this object.
        base.ApplyConfiguration();

        //Reflect for the variables since they can change at any time for different applications.
        Type type = this.GetType();
        FieldInfo fieldInfo = null;

        if (useConfig && !hasBeenApplied)
        {
            hasBeenApplied = true;

            if (configVersion >= 1)       //old config versions will just use default values if they don't exist.
            {
                // Fields are found by string name. Renaming either field breaks this lookup with a
                // null FieldInfo.
                fieldInfo = type.GetField("entitlementsDisabled");
                // The stored flag is "disabled", but the wrapper takes "enabled", hence the
                // negation.
                Boolean test = !(Boolean)fieldInfo.GetValue(this);
                GSLDebug.Log("GSLConfig - setting enableEntitlements to: " + test);
                GSLLoginWrapper.setEntitlementsEnabled(test);

                fieldInfo = type.GetField("entitlementID");
                String test2 = (String)fieldInfo.GetValue(this);
                GSLDebug.Log("GSLConfig - setting entitlementID to: " + test2);
                // The value is passed unchanged, including the "CHANGE ME!" default if it was
                // never edited.
                GSLInitWrapper.setEntitlementId(test2);
            }

            if (configVersion >= 2)
            {
                // Unset leaves whatever the global config or an earlier apply already put in the
                // wrapper.
                if (forceRestartTypeOverride != GSLGlobalConfig.ForcedRestartType.FRT_Unset)
                {
                    GSLInitWrapper.forceRestartType = forceRestartTypeOverride;
                }
                if (forceUpdateTypeOverride != GSLGlobalConfig.ForcedUpdateType.FUT_Unset)
                {
                    GSLInitWrapper.forceUpdateType = forceUpdateTypeOverride;
                }
			}

            if (configVersion >= 3)
            {
                // Both null and an empty string leave the current cohort server URL in place.
                if (cohortServerURLOverride != null && (!cohortServerURLOverride.Equals("")))
                {
                    GSLInitWrapper.cohortConfigServerURL = cohortServerURLOverride;
                }

            }

		} //if(useConfig && !hasBeenApplied)
	} // ApplyConfiguration
    #endregion
} //public class GSLRegionalConfig : GSLBaseConfig

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Base for signed config assets. ApplyConfiguration() pushes the pre-init overrides to native code
/// and ApplyPostInitConfiguration() pushes the post-init ones. Signatures are checked against the
/// cached bundle named by nameOfAssetBundle.
/// </summary>
public class GSLBaseConfig : ScriptableObject
{
	#region General

	public uint configVersion = 1; // Used to determine what should run when basing off old configs.

	public bool useConfig = true; // config enabler/disable.

	protected bool hasBeenApplied = false; // has it been applied yet?

	#endregion

	#region Native parameter overrides

    public enum ParamType
    {
        NONE,
        STRING,
        BOOL,
        INT,
        UINT,
        FLOAT,
        DOUBLE,
        DICTIONARY
    }

    //Native parameter overrides
    [Header("Native parameters")]
    public NativeParameterOverride[] overrides;

    [Serializable]
    public class NativeParameterOverride
    {
        public string nativeClassName; // The name of the native c++ class that holds the static member we want to modify.
        public string variableName; // The variable name of variable we wish to modify.

        //Notice: no dates, no protected or private variables and no single camel case variables due to limiatations 
        //with serializatoin and json with Unity and bypassing the Unity Inspector respectively.
        public string stringParam;
        public bool boolParam;
        public int intParam;
        public uint uintParam;
        public float floatParam;
        public Double doubleParam;
        public Dictionary<string, string> dictionaryParam;

        /// <summary>
        /// NONE is the default, so an override added in the inspector does nothing until a type is
        /// picked.
        /// </summary>
        public ParamType paramType = ParamType.NONE;
        /// <summary>
        /// Each override is applied in exactly one of the two passes, chosen by this flag.
        /// </summary>
        public bool setPostInit = false;  //If not set to "true", the variable will be set before initialization.

        public override string ToString()
        {
            return "NativeParameterOverride";
        }
    }

	#endregion

	#region DLLImports for setting config parameters in external GSL DLLs

    //DLLImports for all variable types.
    [DllImport("__Internal", EntryPoint = "setGSLBoolValue")]
    private static extern void setGSLBoolValue(String className, String variableName, Boolean value);

    [DllImport("__Internal", EntryPoint="setGSLIntValue")]
    private static extern void setGSLIntValue(String className, String variableName, Int32 value);

    [DllImport("__Internal", EntryPoint = "setGSLUnsignedIntValue")]
    private static extern void setGSLUnsignedIntValue(String className, String variableName, UInt32 value);

    [DllImport("__Internal", EntryPoint = "setGSLFloatValue")]
    private static extern void setGSLFloatValue(String className, String variableName, Single value);

    [DllImport("__Internal", EntryPoint = "setGSLDoubleValue")]
    private static extern void setGSLDoubleValue(String className, String variableName, Double value);

    [DllImport("__Internal", EntryPoint = "setGSLStringValue")]
    private static extern void setGSLStringValue(String className, String variableName, String value);

    [DllImport("_Internal", EntryPoint = "setGSLDictionaryValue")]
    private static extern void setGSLDictionaryValue(String className, String variableName, String value);

	#endregion

	#region AssetBundle access

    // Nmae of AppLauncher assetbundle for Launcher ONLY!  Not used by Configurator.
    private string _nameOfAssetBundle;
    /// <summary>
    /// Backed by a plain private field, which Unity does not serialize. It is empty in a loaded
    /// asset until the loader assigns it.
    /// </summary>
    public string nameOfAssetBundle
    {
        get { return _nameOfAssetBundle; }
        set { _nameOfAssetBundle = value; }
    }

	#endregion

	#region Application methods

    // The main method that this system uses to Apply Native, IAP Global and IAP Regional configs.   
    public virtual void ApplyConfiguration()
    {
        ApplyConfiguration(false);
    }

    // Applies the native parameter overrides that match the given init stage.
    public void ApplyConfiguration(Boolean postInit)
    {
        if (useConfig)
        {
            // overrides must be non-null whenever useConfig is true, because foreach over a null
            // array throws NullReferenceException.
            NativeParameterOverride[] overridesLocal = overrides;

            foreach (NativeParameterOverride npo in overridesLocal)
            {
                if (npo.setPostInit == postInit)  //  Only set preInit when postInit is set to false and vis versa.
                {
                    switch (npo.paramType)
                    {
                        case ParamType.NONE:
                            Debug.Log("WARNING: OVERRIDE PARAMETER TYPE SET TO NONE ON " + npo.variableName + ", NOTHING WILL BE APPLIED!");
                            break;
                        case ParamType.BOOL:
                            setGSLBoolValue(npo.nativeClassName, npo.variableName, npo.boolParam);
                            break;
                        case ParamType.INT:
                            setGSLIntValue(npo.nativeClassName, npo.variableName, npo.intParam);
                            break;
                        case ParamType.UINT:
                            setGSLUnsignedIntValue(npo.nativeClassName, npo.variableName, npo.uintParam);
                            break;
                        case ParamType.FLOAT:
                            setGSLFloatValue(npo.nativeClassName, npo.variableName, npo.floatParam);
                            break;
                        case ParamType.DOUBLE:
                            setGSLDoubleValue(npo.nativeClassName, npo.variableName, npo.doubleParam);
                            break;
                        case ParamType.STRING:
                            setGSLStringValue(npo.nativeClassName, npo.variableName, npo.stringParam);
                            break;
                        case ParamType.DICTIONARY:
                            // Flattened to key,value,key,value and sent through the string setter.
                            // Example: {a:1, b:2} becomes "a,1,b,2". A null or empty dictionary
                            // sends "". Pair order follows the dictionary's enumeration order.
                            StringBuilder newStrDict = new StringBuilder();
                            //seperate by the commas
                            if (npo.dictionaryParam != null)
                            foreach (KeyValuePair<string, string> kvp in npo.dictionaryParam)
                            {
                                newStrDict.AppendFormat("{0},{1},", kvp.Key, kvp.Value);
                            }
                            // remove the extra , on the back:
                            if (newStrDict.Length > 0)
                                newStrDict = newStrDict.Remove(newStrDict.Length - 1, 1);

                            setGSLStringValue(npo.nativeClassName, npo.variableName, newStrDict.ToString());
                            break;
                        default:
                            Debug.Log("Unknown type passed into ApplyConfiguration for GSLConfig variable " + npo.variableName + ", NOTHING WILL BE APPLIED!");
                            break;
                    } //switch(npo.paramType)
                }
            } //foreach(NativeParameterOverride npo in overridesLocal
        } //if(useConfig)
    } //ApplyConfiguration(Boolean postInit)

    public virtual void ApplyPostInitConfiguration()
    {
        ApplyConfiguration(true);
    }

	#endregion

	#region Verification access

    //Verifies the asset bundle using cert checks on .sha256 files.  Returns false if the bundle wasn't valid.
    public bool IsConfigValid()
    {
        string path = Application.persistentDataPath + "/GSLConfig/AssetBundles/" + nameOfAssetBundle;
        // Any exception lands in the catch: a missing bundle or signature file, an unreadable key
        // file, or bad key XML. No bundle file counts as valid, because the in-app config is then
        // in use. A bundle without its .sha256 counts as invalid.
        try
        {
            string sigPath = path + ".sha256";
            string certPath = Application.streamingAssetsPath + "/GSLConfig/public.xml";
            GSLDebug.Log("Verifying file: " + path + " With signature file: " + sigPath + " With cert file: " + certPath);

            Byte[] contents = File.ReadAllBytes(path);
            // The .sha256 file holds an RSA signature over the bundle, checked by
            // GSLCryptography.Verify, not a bare digest.
            Byte[] sig = File.ReadAllBytes(sigPath);

			if (GSLCryptography.Verify(contents, sig, certPath) == true)
            {
                GSLDebug.Log("File was verified.");
                return true;
            }
        }
        catch (Exception e)
        {
            Debug.Log("Exception trying to verify GSLConfig: " + e.Message);
            // No bundle: the in-app config is in use and there is nothing to verify.
            return !File.Exists(path);
        }

        GSLDebug.LogError("File did not verify.");
        return false;
    }

	#endregion

	#region Access to current hashing

    //Returns the current hash, or null if there is no signature file.
    public Byte[] GetCurrentHash()
    {
        // Returns the raw bytes of the .sha256 file with no verification.
        string path = Application.persistentDataPath + "/GSLConfig/AssetBundles/" + nameOfAssetBundle;
        string sigPath = path + ".sha256";
        Byte[] sha = null;
        if (File.Exists(sigPath))
            sha = File.ReadAllBytes(sigPath);
        return sha;
    }

	#endregion

	#region Debugging

	// For automatic configuration testing system.
	public string SerializeToJSON()
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("[");

		// Reflect to get the fields - filter out general fields and serialize everything else.
		Type myType = this.GetType();
		// GetFields() returns public fields only, including fields declared by subclasses. The
		// private bundle-name field is never listed.
		FieldInfo[] fields = myType.GetFields();

		foreach ( FieldInfo field in fields )
		{
			string varName = field.Name;

			// Skip general variables
			if ( varName == "configVersion" || varName == "useConfig" || varName == "hasBeenApplied" )
				continue;

			Type varType = field.FieldType;
			object varValue = field.GetValue(this);

			// Each field becomes {"Name":"...","Type":"System.String","Value":"..."}. String
			// values are placed between quotes as they are; any other type goes through
			// JsonWriter.
			builder.Append("{");
			builder.Append("\"Name\"");
			builder.Append(":");
			builder.Append("\"");
			builder.Append(varName);
			builder.Append("\",");
			builder.Append("\"Type\"");
			builder.Append(":");
			builder.Append("\"");
			builder.Append(varType.ToString());
			builder.Append("\",");
			if ( varType == typeof(System.String) )
			{
				builder.Append("\"Value\"");
				builder.Append(":");
				builder.Append("\"");
				builder.Append(varValue.ToString());
				builder.Append("\"");
			}
			else
			{
				builder.Append("\"Value\"");
				builder.Append(":");
				builder.Append(JsonFx.Json.JsonWriter.Serialize(varValue));
			}
			builder.Append("},");
			
		}
		builder.Remove(builder.Length - 1, 1);	// remove last comma
		builder.Append("]");

		return builder.ToString();
	}

	public void DeserializeFromJSON(string data)
	{
	}

	#endregion
}

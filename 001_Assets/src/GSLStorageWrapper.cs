using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices; // DllImport
using Veldarix;
using UnityEngine;
using System.Xml;					 // XML

namespace GSLStorageEditorNS
{
	public class Keys 
	{
		Dictionary<string,string> data = new Dictionary<string,string>();
		
		public byte[] this[string key] 
		{
			get 
			{
				// Reading a missing key inserts an empty entry. A lookup therefore changes the
				// contents and shows up in ToString.
				if (data.ContainsKey (key) == false)
				{
					GSLDebug.Log("GSLStorageEditor - Creating new key: " + key);
					this.data.Add (key, "");
				}
				
				// The stored value is Base64, and a freshly added empty entry decodes to a
				// zero-length array.
				return Convert.FromBase64String(data[key]);
			}
			set 
			{
				// Assigning null deletes the key rather than storing an empty value.
				if (value == null)
				{
					data.Remove (key);
				}
				else
				{
					// Bytes are kept as Base64 text so that ToString can write every value as a
					// quoted string.
					data[key] = Convert.ToBase64String(value);
				}
			}
		}
		
		/// <summary>
		/// Writes the entries as a JSON-style object with tab indentation, one "key":"value" pair
		/// per line and commas only between pairs. With no entries the output is just the opening
		/// and closing braces.
		/// </summary>
		public override string ToString ()
		{
			System.IO.StringWriter sw = new System.IO.StringWriter();
			sw.WriteLine("\t{");
			bool first = true;
			foreach (KeyValuePair<string, string> item in data)
			{
				if (!first)
					sw.Write(",\n");
				first = false;
				sw.Write("\t\t\t\"" + item.Key + "\":\"" + item.Value + "\"");
			}
			sw.Write("\n");
			sw.Write("\t\t}");
			return sw.ToString();
		}
		
		/// <summary>
		/// A null table yields null rather than an empty Keys.
		/// </summary>
		public static Keys HashtableToKeys(Hashtable input)
		{
			Keys k = null;
			if (input != null)
			{
				k = new Keys();
				// Only entries with string values are kept. Others are dropped without notice.
				k.data = Helper.StringHashtableToDictionary(input);
			}
			return k;
		}
	}
	
	public class Helper
	{
		/// <summary>
		/// Entries whose value is not a Hashtable are skipped. The (string) cast throws
		/// InvalidCastException on a non-string key.
		/// </summary>
		public static Dictionary<string, Buckets> HashtableToBuckets(Hashtable table)
		{
			Dictionary<string, Buckets> dict = new Dictionary<string, Buckets>();
			foreach (DictionaryEntry entry in table)
			{
				Hashtable input = entry.Value as Hashtable;
				if (input != null)
					dict.Add((string)entry.Key, Buckets.HashtableToBuckets(input));
			}
			return dict;
		}
		
		/// <summary>
		/// Entries whose value is not a Hashtable are skipped. The (string) cast throws
		/// InvalidCastException on a non-string key.
		/// </summary>
		public static Dictionary<string, Keys> HashtableToKeys(Hashtable table)
		{
			Dictionary<string, Keys> dict = new Dictionary<string, Keys>();
			foreach (DictionaryEntry entry in table)
			{
				Hashtable input = entry.Value as Hashtable;
				if (input != null)
					dict.Add((string)entry.Key, Keys.HashtableToKeys(input));
			}
			return dict;
		}
		
		/// <summary>
		/// Entries with non-string values are skipped. A non-string key becomes null through 'as',
		/// and Dictionary.Add then throws ArgumentNullException.
		/// </summary>
		public static Dictionary<string, string> StringHashtableToDictionary(Hashtable table)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			foreach (DictionaryEntry entry in table)
			{
				if (entry.Value is string)
					dict.Add(entry.Key as string, entry.Value as string);
			}
			return dict;
		}
	}
}

/// <summary>
/// This is the "Unity game component" C# wrapper interface that sits between the actual GSL storage iOS library and Unity.
/// </summary>
public class GSLStorageWrapper : MonoBehaviour
{
    #region iOS to C# Bridge G-force
    
    /* ***************
     * iOS to C# Bridge
     * ***************/
    
    // This matches the C interface defined in "GSLSTorageC.mm"

    [DllImport ("__Internal")] 
	private static extern int saveDataUnityBucket(string key, string data, string completionGameObjectName, string completionMethodName, string applicationName, bool encrypted);

    [DllImport ("__Internal")] 
	private static extern string loadDataUnityBucket( string key, string xmlString, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName, string applicationName, bool decrypt);

    [DllImport ("__Internal")] 
	private static extern void emptyBucketUnity(string bucketName);
	
	[DllImport ("__Internal")] 
	private static extern int getStatusUnity(int OpId);
	
	[DllImport ("__Internal")] 
	private static extern string getBucketDataWithNameUnity(string bucketName);
	
	[DllImport ("__Internal")] 
	private static extern string getIndexBucketDataUnity();
	
    [DllImport ("__Internal")] 
	private static extern void emptyCloudStorageUnity();
	
	[DllImport ("__Internal")]
	private static extern int saveDataUnityBucketAsync(string key, string data, string completionGameObjectName, string completionMethodName, string applicationName, bool encrypted);

	[DllImport ("__Internal")]
	private static extern int saveBatchDataUnityBucketAsync(string data, string completionGameObjectName, string completionMethodName, string applicationName, bool encrypted);

	[DllImport ("__Internal")]
	private static extern int loadDataUnityBucketAsync(string key, string xmlString, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName, string applicationName, bool decrypt);
	
	[DllImport ("__Internal")]
	private static extern int getSyncError();

	[DllImport ("__Internal")]
	private static extern bool isStorageReady();

	[DllImport ("__Internal")]
	private static extern void deleteLocalStorageUnity();

	[DllImport ("__Internal")]
    private static extern void deleteKeychainContentsUnity();

    #endregion

    #region Unity core implementation
    
    /* ****************************
     * Unity3D Specific Core methods 
     * ****************************/
    // These callbacks are in the form of named functions that will send a string message back to our iOS wrapper.
    static string wrapperLoadStringMethodName = "WrapperLoadStringCallback";
	/// <summary>
	/// These strings must equal the names of the callback methods below. Native code invokes them
	/// by name through SendMessage, so renaming a method silently breaks async loads.
	/// </summary>
	static string wrapperLoadBytearrayMethodName = "WrapperLoadBytearrayCallback";
	/// <summary>
	/// Static, so only the first wrapper instance to wake decides the name. Later instances with
	/// other names are ignored.
	/// </summary>
	static string wrapperGameObjectName = null;
	
	/// <summary>
	/// The numeric values 0 to 4 are the ones ConvertStringToEnum maps from native result strings,
	/// so members must not be reordered.
	/// </summary>
	public enum StorageOperationResult
	{
		StorageOperationResultNone = 0,
		StorageOperationResultSuccess,
		StorageOperationResultUnexpectedError,
		StorageOperationResultInvalidParameter,
		StorageOperationResultKeyNotFound
	};
	
    // This gets called when the GameObject using this script starts up.
	void Awake()
	{
		// Remember the name of this Game Object.
		if (wrapperGameObjectName == null && this.gameObject.name != null)
		{
			// This name is what native code sends async load results to. Until some wrapper has
			// woken, loadDataGeneric returns null.
			wrapperGameObjectName = gameObject.name;
		}
	}
	
	/// <summary>
	/// Returns the last error code that occurred during the StartSynchronization process. Currently not in use.
	/// </summary>
	/// <returns>
	/// The last sync error.
	/// </returns>
	public static int getLastSyncError()
	{
		// The value returned by native code is passed back unchanged.
		return getSyncError();
	}
	
    /// <summary>
    /// Call this function to save string data to GSLStorage and its corresponding backup datasource (will also be saved locally to the device and queued for syncing with iCloud). The data will typically be saved to the default storage bucket.
    /// </summary>
    /// <param name="key">
    /// The 'key' to save this string data under.  It can be retrieved later.
    /// </param>
    /// <param name="data">
    /// The string data you wish to save.
    /// </param>
    /// <returns>
    /// -1 upon failure, 1 upon success.
    /// </returns>
    public static int saveStringData(string key, string data)
    {
        return saveStringData(key, data, "default", false);
    }
	
    /// <summary>
    /// Call this function to save string data to a designated GSL Storage bucket (will also be saved locally to the device and queued for syncing with iCloud).
    /// </summary>
    /// <param name="key">
    /// The 'key' to save this string data under.  It can be retrieved later.
    /// </param>
    /// <param name="data">
    /// The string data you wish to save.
    /// </param>
	/// <param name='bucketName'>
    /// The name of your GSL Storage bucket.
    /// </param>
    /// <param name="encrypt">
    /// Encrypt the string data prior to sending it to the backup datasource.
    /// </param>
    /// <returns>
    /// -1 upon failure, 1 upon success.
    /// </returns>
	public static int saveStringData(string key, string data, string bucketName, bool encrypt)
	{
        // The caller's encrypt flag is always overridden, so data is never saved encrypted.
        encrypt = false;
        
        byte[] buffer = null;
        // A null string becomes a null buffer and then a null Base64 argument to native code, not
        // an empty value.
        if (data == null)
        {
            buffer = null;
        }
        else
        {
            buffer = System.Text.Encoding.UTF8.GetBytes(data);
        }

        return saveByteData(key, buffer, bucketName, encrypt);
    }
	
    /// <summary>
    /// Call this function to save binary/byte array data to GSLStorage and its corresponding backup datasource (will also be saved locally to the device and queued for syncing with iCloud). The data will typically be saved to the default storage bucket.
    /// </summary>
    /// <param name="key">
    /// The 'key' to save this string data under.  It can be retrieved later.
    /// </param>
    /// <param name="data">
    /// The byte array/binary data you wish to save.
    /// </param>
    /// <returns>
    /// -1 upon failure, 1 upon success.
    /// </returns>
    public static int saveByteData(string key, byte[] data)
    {
        return saveByteData( key, data, "default", false );
    }
    
    /// <summary>
    /// Call this function to save string data to a designated GSL Storage bucket (will also be saved locally to the device and queued for syncing with iCloud).
    /// </summary>
    /// <param name="key">
    /// The 'key' to save this string data under.  It can be retrieved later.
    /// </param>
    /// <param name="data">
    /// The byte array/binary data you wish to save
    /// </param>
	/// <param name='bucketName'>
    /// The name of your GSL Storage bucket.
    /// </param>
    /// <param name="encrypt">
    /// Encrypt the string data prior to sending it to the backup datasource.
    /// </param>
    /// <returns>
    /// -1 upon failure, 1 upon success.
    /// </returns>
	public static int saveByteData(string key, byte[] data, string bucketName, bool encrypt)
    {
        encrypt = false;    // This has not been implemented yet.
        
        // A null bucket name falls back to "default", the same bucket the shorter overloads use.
        if (bucketName == null)
        {
            bucketName = "default";
        }
        int retval = -1;

        
        string dataBase64 = null;
        if (data != null)
        {            
            dataBase64 = Convert.ToBase64String(data);
        }
        

        // Save it to local cache now and potentially store it in the cloud
		retval = saveDataUnityBucket(key, dataBase64, null, null, bucketName, encrypt);

        return retval;
    }
    
    /// <summary>
    /// Load string data of given key (with decryption) from the default GSL Storage bucket.
    /// </summary>
    /// <param name="key">
    /// The 'key' used to save this string data under.
    /// </param>
    /// <returns>
    /// A string that can be null if the key was not found.
	/// The string value in the bucket
    /// </returns>
    public static string loadStringData(string key)
    {
        return loadStringData(key, "default", false);
    }
    
	/// <summary>
	/// Load string data of given key (with decryption) from a named GSL Storage bucket.
	/// </summary>
	/// <param name="key">
	/// The 'key' used to save this string data under.
	/// </param>
	/// <param name="bucket">
	/// The name of the bucket to load this string data from.
	/// </param>
	/// <param name="decrypt">
	/// Encrypt the string data prior to sending it to the backup datasource.
	/// </param>
	/// <returns>
	/// A string that can be null if the key was not found.
	/// The string value in the bucket
	/// </returns>
    public static string loadStringData(string key, string bucket, bool decrypt)
    {
        string dataType = "string";
        byte[] buffer = loadDataGeneric(key, dataType, bucket, decrypt);
        if (buffer == null)
            return null;
        // Bytes are decoded as UTF-8, matching the encoding saveStringData uses.
        return System.Text.Encoding.UTF8.GetString(buffer);
    }

    /// <summary>
    /// This is a private method not exposed to the front end that can load binary/byte array data.  The loadStringData and loadByteArrayData('data') methods simply wrap this generic method.
    /// </summary>
    /// <param name="key">
    /// The 'key' to load string data from.
    /// </param>
    /// <returns>
    /// A byte array.
    /// </returns>
    private static byte[] loadDataGeneric(string key, string dataType)
    {
        return loadDataGeneric(key, dataType, "default", false);
    }

	/// <summary>
	/// This is a private method not exposed to the front end that can load binary/byte array data.  The loadStringData and loadByteArrayData('data') methods simply wrap this generic method.
	/// </summary>
	/// <param name="key">
	/// The 'key' to load string data from.
	/// </param>
	/// <param name="bucket">
	/// The name of the GSL Storage bucket to load data from.
	/// </param>
	/// <param name="decrypt">
	/// If true, the backup datasource storage system will be asked to decrypt the data that it sends.
	/// </param>
	/// <returns>
	/// A byte array.
	/// </returns>
    private static byte[] loadDataGeneric(string key, string dataType, string bucket, bool decrypt)
    {
        // A null bucket name falls back to "default".
        if (bucket == null)
        {
            bucket = "default";
        }
		
        // Currently in Unity, the Unity Editor "SendMessage" interface is used.
        // With this interface, an object name is provided along with a method name.
        // We require the name of the object and the callback method, so we can retrieve the data.
		if (wrapperGameObjectName == null)
		{
            GSLDebug.LogError("GSL UNITY ERROR: GSLStorageWrapper is not assigned to a game object in the scene " + 
				Application.loadedLevelName + ". Make sure the GSLWrapper prefab was added to the scene. The Asynchronous Load function requires this step work properly");
			return null;
		}
		
        string bufferString = "";
		byte[] buffer = null;
		string xmlString = "";
        // The result is returned directly as a Base64 string. The empty xmlString and null
        // callback names mean no callback is expected.
        bufferString = loadDataUnityBucket( key, xmlString, null, null, null, null, bucket, decrypt);

        // A null or empty reply from the native load leaves buffer null. Callers treat that as key
        // not found.
        if (bufferString != null &&
            bufferString.CompareTo("") != 0)
        {
            // We must pad the Base64 string, if necessary so that it is multiple of 8.
            // Base64 stores 3 bytes (3 * 8 = 24 bits) in 4 bytes (4 * 6 = 24 bits).
            // If there is a remainder by dividing by 8, then add '=' to get to nearest multiple of 8
            while ((bufferString.Length * 6) % 8 != 0)
                bufferString += "=";
			
			buffer = Convert.FromBase64String( bufferString );
        }
        return buffer;
    }
    #endregion
   

    #region GSLDataStorage Implementation
    /* ***********
     * GSLDataStorage Implementation 
	 * 
     * ***********/

    // This method loads byte data from the default bucket and takes a string key as input.
    public static byte[] loadByteData(string key)
    {
        return loadByteData(key, "default", false);
    }
    
	/// <summary>
	/// Load byte/binary data from a named GSL Storage bucket.
	/// </summary>
	/// <param name="key">
	/// The 'key' to load this binary data from.
	/// </param>
	/// <param name="bucket">
	/// The name of the GSL Storage bucket.
	/// </param>
	/// <param name="decrypt">
	/// If true, the backup datasource storage system will be asked to decrypt the data that it sends.
	/// </param>
	/// <returns>
	/// A byte array with binary loaded data.
	/// </returns>
	public static byte[] loadByteData(string key, string bucket, bool decrypt)
    {
        // Call the generic data loader and 
        // pass the data type so we know how to handle it.
        string dataType = "byteArray";
        byte[] buffer = loadDataGeneric(key, dataType, bucket, decrypt);
        return buffer;
    }

    // This is an asynchronous call that returns immediately.
    public static int loadByteDataAsync(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName)
    {
        // This overload always uses the default bucket without decryption.
        return loadDataGenericAsync(key, resultGameObjectName, resultMethodName, updateGameObjectName, updateMethodName, "byteArray");
    }

    public static int saveStringDataAsync(string key, string data, string updateGameObjectName, string updateMethodName)
    {
        return saveStringDataAsync(key, data, updateGameObjectName, updateMethodName, "default", false);
    }

	/// <summary>
	/// Call this function to save a string asynchronously to GSLStorage and its corresponding backup datasource (will also be saved locally to the device and queued for syncing with the backup datasource).  The data will be saved to a named bucket.
	/// </summary>
	/// <param name="key">
	/// The unique 'key' to use to save this data under.
	/// </param>
	/// <param name="data">
	/// The string data to save.
	/// </param>
    /// <param name="updateGameObjectName">
    /// [Optional] The name of the GameObject containing your update callback method.
    /// </param>
    /// <param name="updateMethodName">
    /// [Optional] The method name of your cloud storage data sync callback.  The method signature must accept a single string e.g 'void SyncCallback(string xmlString)'.
    /// </param>
	/// <param name="bucketName">
	/// The name of the bucket that will be saved.
	/// </param>
	/// <param name="encrypt">
	/// Whether to encrypt the string data before sending it to the backup datasource.
	/// </param>
	/// <returns>
	/// A callback id. This is the last parameter used in the syncResults callback method.
	/// </returns>
    public static int saveStringDataAsync(string key, string data, string updateGameObjectName, string updateMethodName, string bucketName, bool encrypt)
    {
        // The caller's encrypt flag is always overridden, so data is never saved encrypted.
        encrypt = false;
        
        byte[] buffer = null;
        if (data == null)
        {
            buffer = null;
        }
        else
        {
            buffer = System.Text.Encoding.UTF8.GetBytes(data);
        }

        return saveByteDataAsync(key, buffer, updateGameObjectName, updateMethodName, bucketName, encrypt);
    }

    public static int saveBatchStringDataAsync(Dictionary<string, string> dict, string updateGameObjectName, string updateMethodName)
    {
        return saveBatchStringDataAsync(dict, updateGameObjectName, updateMethodName, "default", false);
    }
    public static int saveBatchStringDataAsync(Dictionary<string, string> dict, string updateGameObjectName, string updateMethodName, string bucketName, bool encrypt)
    {
        encrypt = false;
        Dictionary<string, byte[]> realDict = new Dictionary<string, byte[]>();
        // A null dict throws here. Keys are copied as-is, and Dictionary keys are already unique.
        foreach (string key in dict.Keys)
        {
            // make each value a UTF8 string
            string value = dict[key];
            byte[] buffer = null;
            // Values that fail isValidString become null buffers. ConvertBatchDataToJSON later
            // writes those as empty strings, so such keys are saved empty rather than skipped.
            if (GSLUtility.isValidString(value))
            {
                buffer = System.Text.Encoding.UTF8.GetBytes(value);
            }
            // add it to the realDict
            realDict.Add(key, buffer);
        }
        return saveBatchByteDataAsync(realDict, updateGameObjectName, updateMethodName, bucketName, encrypt);
    }
    public static int saveByteDataAsync(string key, byte[] data, string updateGameObjectName, string updateMethodName)
    {
        return saveByteDataAsync(key, data, updateGameObjectName, updateMethodName, "default", false);
    }
    public static int saveByteDataAsync(string key, byte[] data, string updateGameObjectName, string updateMethodName, string bucketName, bool encrypt)
    {
        // The caller's encrypt flag is always overridden, so data is never saved encrypted.
        encrypt = false;
        
        int retval = -1;
        
        string dataBase64 = null;
        if (data != null)
        {            
            dataBase64 = Convert.ToBase64String(data);
        }
        
        // Save it to local cache now and potentially store it in the cloud
		retval = saveDataUnityBucketAsync( key, dataBase64, updateGameObjectName, updateMethodName, bucketName, encrypt);
        
        return retval;
    }
    public static int saveBatchByteDataAsync(Dictionary<string, byte[]> dict, string updateGameObjectName, string updateMethodName)
    {
        return saveBatchByteDataAsync(dict, updateGameObjectName, updateMethodName, "default", false);
    }
    /// <summary>
    /// Produces one JSON object mapping each key to its Base64 value, for example {"a":"AQI="} for
    /// key "a" with bytes 1, 2. A null value is written as "".
    /// </summary>
    public static string ConvertBatchDataToJSON(Dictionary<string, byte[]> dict)
    {
        // convert the data to base64 if not NULL
        Dictionary<string, string> encodedDict = new Dictionary<string, string>();
        foreach (string key in dict.Keys)
        {
            byte[] value = dict[key];
            
            string stringValue = "";
            if (value != null)
                stringValue = Convert.ToBase64String(value);
            
            encodedDict.Add(key, stringValue);
        }

        return MiniJSON.jsonEncode(encodedDict);
    }
    public static int saveBatchByteDataAsync(Dictionary<string, byte[]> dict, string updateGameObjectName, string updateMethodName, string bucketName, bool encrypt)
    {
        // The caller's encrypt flag is always overridden, so data is never saved encrypted.
        encrypt = false;
        
        int retval = -1;

        string jsonData = ConvertBatchDataToJSON(dict);
        // The whole dictionary goes to native code as a single call and yields a single id.
        retval = saveBatchDataUnityBucketAsync(jsonData, updateGameObjectName, updateMethodName, bucketName, encrypt);
        return retval;
    }
	
	/// <summary>
	/// Asynchronously load string data of given key (with decryption) from a named GSL Storage bucket.
	/// </summary>
	/// <param name="key">
	/// The 'key' used to save this string data under.
	/// </param>
    /// <param name="resultGameObjectName">
    /// The name of the GameObject where the callback method result resides.
    /// </param>
	/// <param name="resultMethodName">
	/// The name of the method to call on the 'resultGameObjectName' GameObject that will receive the result of the load.  The result is a string.
	/// </param>
    /// <param name="updateGameObjectName">
    /// [Optional] The name of the GameObject containing your update callback method.
    /// </param>
    /// <param name="updateMethodName">
    /// [Optional] The method name of your cloud storage data sync callback.  The method signature must accept a single string e.g 'void SyncCallback(string xmlString)'.
    /// </param>
	/// <param name="bucket">
	/// The name of the bucket to load this string data from.
	/// </param>
	/// <param name="decrypt">
	/// Encrypt the string data prior to sending it to the backup datasource.
	/// </param>
	/// <returns>
	/// A string async callback id. This is the last parameter used in the resultMethodName callback method.
	/// </returns>
	public static int loadStringDataAsync(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName, string bucket, bool decrypt)
    {
        return loadDataGenericAsync(key, resultGameObjectName, resultMethodName, updateGameObjectName, updateMethodName, "string", bucket, decrypt);
    }
    
	/// <summary>
	/// Asynchronously load string data of given key (with decryption) from the default GSL Storage bucket.
	/// </summary>
	/// <param name="key">
	/// The 'key' used to save this string data under.
	/// </param>
    /// <param name="resultGameObjectName">
    /// The name of the GameObject where the callback method result resides.
    /// </param>
	/// <param name="resultMethodName">
	/// The name of the method to call on the 'resultGameObjectName' GameObject that will receive the result of the load.  The result is a string.
	/// </param>
    /// <param name="updateGameObjectName">
    /// [Optional] The name of the GameObject containing your update callback method.
    /// </param>
    /// <param name="updateMethodName">
    /// [Optional] The method name of your cloud storage data sync callback.  The method signature must accept a single string e.g 'void SyncCallback(string xmlString)'.
    /// </param>
	/// <returns>
	/// A string async callback id. This is the last parameter used in the resultMethodName callback method.
	/// </returns>
    public static int loadStringDataAsync(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName)
    {
        // This overload always uses the default bucket without decryption.
        return loadDataGenericAsync(key, resultGameObjectName, resultMethodName, updateGameObjectName, updateMethodName, "string");
    }

	/// <summary>
	/// Asynchronously load binary/byte array data of given key (with decryption) from a named GSL Storage bucket.
	/// </summary>
	/// <param name="key">
	/// The 'key' used to save this binary data under.
	/// </param>
    /// <param name="resultGameObjectName">
    /// The name of the GameObject where the callback method result resides.
    /// </param>
	/// <param name="resultMethodName">
	/// The name of the method to call on the 'resultGameObjectName' GameObject that will receive the result of the load.  The result is a byte array.
	/// </param>
    /// <param name="updateGameObjectName">
    /// [Optional] The name of the GameObject containing your update callback method. This method will be called by the cloud storage service upon receiving new data from iCloud.
    /// </param>
    /// <param name="updateMethodName">
    /// [Optional] The method name of your cloud storage data sync callback.  The method signature must accept a single string e.g 'void SyncCallback(string xmlString)'.
    /// </param>
	/// <param name="bucket">
	/// The name of the bucket to load this string data from.
	/// </param>
	/// <param name="decrypt">
	/// Encrypt the string data prior to sending it to the backup datasource.
	/// </param>
	/// <returns>
	/// A string async callback id. This is the last parameter used in the resultMethodName callback method.
	/// </returns>
	public static int loadByteDataAsync(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName, string bucket, bool decrypt)
    {
        return loadDataGenericAsync(key, resultGameObjectName, resultMethodName, updateGameObjectName, updateMethodName, "byteArray", bucket, decrypt);
    }
    
    
    // **************************************
    // Some private asynchronous methods 
    // that are also exposed to the front end
    // **************************************
    
    // This is an asynchronous call that returns immediately.

    private static int loadDataGenericAsync(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName, string dataType)
    {
        // Defaults to the "default" bucket with decryption off.
        return loadDataGenericAsync(key, resultGameObjectName, resultMethodName, updateGameObjectName, updateMethodName, dataType, "default", false);
    }

    private static int loadDataGenericAsync(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName, string dataType, string bucket, bool decrypt)
    {
        int retval = -1;

        // Note that resultGameObjectName and resultMethodName must not be NULL since
        // those receive the Unity callback after the call is made.
        if (GSLUtility.isValidString(resultGameObjectName) == false
            || GSLUtility.isValidString(resultMethodName) == false)
        {
            GSLDebug.LogError("Cannot call loadDataGenericAsync without a valid resultGameObjectName and resultMethodName!");
            return retval;
        }

        // The chosen wrapper method decides how the payload is delivered: decoded as UTF-8 text,
        // or as raw bytes.
        string callbackMethodName;
        if (dataType == "string")
        {
            callbackMethodName = wrapperLoadStringMethodName;
        }
        else if (dataType == "byteArray")
        {
            callbackMethodName = wrapperLoadBytearrayMethodName;
        }
        else
        {
            GSLDebug.Log("GSLWrapper.loadDataGeneric : dataType not recognized!");
            // An unknown dataType returns -1 without calling native code.
            return retval;
        }

        // Create the XML string that will be sent back to us in the callback.  
        string xml = "<GSLDOC>" +
                 "<GameObjectName>" + System.Security.SecurityElement.Escape(resultGameObjectName) + "</GameObjectName>" +
                 "<MethodName>" + System.Security.SecurityElement.Escape(resultMethodName) + "</MethodName>" +
                 "</GSLDOC>";

        // This will call into the GSLStorageC.mm native iOS code, which will then call back into us set the resultGameObjectName and resultMethodName.
		retval = loadDataUnityBucketAsync(key, xml, wrapperGameObjectName, callbackMethodName, updateGameObjectName, updateMethodName, bucket, decrypt);

        return retval;
    }
    #endregion

    #region GSLDataStorageWrapper Implementation

    /* ************************************
     * GSLDataStorageWrapper Implementation 
     * ************************************/
    // This is the C# wrapper callback function that receives data from iOS and performs an action in the scene.
    void WrapperLoadStringCallback(string message)
    {
        // Called by native code through SendMessage using the name in wrapperLoadStringMethodName.
        // The payload reaches the user as a UTF-8 string.
        ParseMessageAndFireCallbacks(message, "string");
    }

    void WrapperLoadBytearrayCallback(string message)
    {
        // Called by native code through SendMessage using the name in
        // wrapperLoadBytearrayMethodName. The payload reaches the user as a byte array.
        ParseMessageAndFireCallbacks(message, "byteArray");
    }

    /// <summary>
    /// Converts a generic string input into its enum value
    /// </summary>
    /// <returns>
    /// The enum value for a given string.
    /// </returns>
    /// <param name='input'>
    /// A string.
    /// </param>
    private StorageOperationResult ConvertStringToEnum(string input)
    {
        StorageOperationResult retVal = StorageOperationResult.StorageOperationResultNone;

        // Any string other than "0" to "4", including null, falls through and yields
        // StorageOperationResultNone.
        switch (input)
        {
            // This list must match the "typedef enum" in GSLStorage.h
            case "0":
                retVal = StorageOperationResult.StorageOperationResultNone;
                break;
            case "1":
                retVal = StorageOperationResult.StorageOperationResultSuccess;
                break;
            case "2":
                retVal = StorageOperationResult.StorageOperationResultUnexpectedError;
                break;
            case "3":
                retVal = StorageOperationResult.StorageOperationResultInvalidParameter;
                break;
            case "4":
                retVal = StorageOperationResult.StorageOperationResultKeyNotFound;
                break;
        }

        return retVal;
    }

    /// <summary>
    /// Parses the message and fires callbacks on the destination GameObject.
    /// </summary>
    /// <param name='message'>
    /// An XML document that contains information about what game object name, method name, and data to send as payload.
    /// </param>
    /// <param name='dataType'>
    /// Data type (currently only string and byteArray are supported).
    /// </param>
    private void ParseMessageAndFireCallbacks(string message, string dataType)
    {
        // Create a document object and load the xml from wherever you require it.
        XmlDocument document = new XmlDocument();
        // With no resolver, DTD or external references inside the native message are never fetched
        // while parsing.
        document.XmlResolver = null;
        document.LoadXml(message);
        // The message must contain GameObjectName and MethodName elements. If one is absent the
        // indexer yields null and reading InnerText throws, so no callback fires.
        string gameobjectname = document.GetElementsByTagName("GameObjectName")[0].InnerText;
        string methodname = document.GetElementsByTagName("MethodName")[0].InnerText;
        XmlNodeList dataElements = document.GetElementsByTagName("Data");
        string base64Data = null;
        // The payload starts as an empty array. A missing Data element or undecodable Base64 still
        // fires the callback, with zero bytes (or an empty string).
        byte[] data = new byte[0];
        try
        {
            if (dataElements != null &&
                dataElements.Count > 0)
            {
                // InnerXml is taken as-is. Base64 holds no markup, so it equals the text content.
                base64Data = dataElements[0].InnerXml;
                data = Convert.FromBase64String(base64Data);
            }
        }
        catch (Exception e)
        {
            GSLDebug.Log("ParseMessageAndFireCallbacks exception: " + e.ToString());
        }

        // Attempt to find the game object in the current scene.
        GameObject go = GameObject.Find(gameobjectname);
        if (go != null)
        {
            if (dataType == "string")
            {
                string stringData = System.Text.Encoding.UTF8.GetString(data);

                // Send the data directly to our intended game object's method.  Name should be managed per app.
                go.SendMessage(methodname, stringData, SendMessageOptions.RequireReceiver);
            }
            else if (dataType == "byteArray")
            {
                // Send the data directly to our intended game object's method.  Name should be managed per app.
                go.SendMessage(methodname, data, SendMessageOptions.RequireReceiver);

            }
            else
            {
                GSLDebug.Log("GSLWrapper.ParseMessageAndFireCallbacks : dataType not recognized!");
            }
        }
        else
        {
            GSLDebug.LogError("GSLWrapper : game object named " + gameobjectname + " not found!");
        }
    }
    #endregion
	
	#region GSLStorageQuery Implementation
	/// <summary>PUBLIC: Returns the Sync State for a particular load or save operation. </summary>
	/// <param name="opId">
    /// The id given from the last loadDataAsync or saveData.
    /// </param>
	/// <returns>
	/// Returns the Sync State for a particular load or save operation.
	/// </returns>
	public static int getStatus(int opId)
	{
		int status = -1;
		// The value returned by native code is passed back unchanged.
		status = getStatusUnity(opId);
		return status;
	}
	
	/// <summary>PUBLIC: Empty all key=value pairs in a named bucket in the GSLStorage system. It is currently not synchronized with iCloud and *is* made asynchronously</summary>
	/// <param name="bucketName">
    /// The bucket name to empty.
    /// </param>
	public static void emptyBucket(string bucketName)
	{
		emptyBucketUnity(bucketName);
	}
	
	/// <summary>Returns Information about a bucket that is currently syncing. </summary>
	/// <returns>
	/// A description of what is happening at what moment with a bucket that is currently syncing with iCloud
	/// </returns>
	/// <param name="bucketName">
	/// Bucket name.
	/// </param>
	public static string getBucketDataWithName(string bucketName)
	{
	    return getBucketDataWithNameUnity(bucketName);
	}
	
	/// <summary>Returns a list of buckets that the application is storing data in</summary>
	/// <returns>
	/// A list of buckets.
	/// </returns>
	public static string getIndexBucketData()
	{
    	return getIndexBucketDataUnity( );
	}
	
	/// <summary>PUBLIC: Empty all key=value pairs from all local and remote datasources. It is currently not synchronized with iCloud and *is* made asynchronously</summary>
	public static void emptyCloudStorage()
	{
        emptyCloudStorageUnity();
	}
	
	/* Returns whether or not the local storage is finished starting up */
	public static bool isReady()
	{
		return isStorageReady();
	}
	
	/// <summary>PRIVATE: Debug Only - Deletes all the local storage files on disk for the Documents folder</summary>
	public static void deleteLocalStorage()
	{
        deleteLocalStorageUnity();
	}
	
	///<summary>PRIVATE: Debug Only - Deletes all keychain items from GSL associated with your application</summary>
	public static void deleteKeychainContents()
	{
        deleteKeychainContentsUnity();
	}
	#endregion
}

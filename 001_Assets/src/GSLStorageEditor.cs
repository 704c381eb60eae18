/*
 * Keeps saved data in memory as a tree that maps user id, then bucket name, then key to byte
 * arrays, and mirrors the whole tree to one text file under Application.persistentDataPath. The
 * static constructor reads that file once, on first use, and every save or empty rewrites the full
 * file. Save entry points take base64 text and store the decoded bytes, load entry points turn
 * stored bytes back into text, and the async variants hand results to a named GameObject through
 * SendMessage. The user id from GSLLoginWrapper.getUniqueId selects the branch on every call.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using Veldarix;
using UnityEngine;

public static class GSLStorageEditor {

    static string persistentDataLocation;
    static GSLStorageEditorNS.Users users;

    /// <summary>
    /// Builds an empty tree first so LoadPersistentData can replace it; if the file is missing, the
    /// tree stays empty.
    /// </summary>
    static GSLStorageEditor() {
        persistentDataLocation = Application.persistentDataPath + "/EditorPersistentData";
        users = new GSLStorageEditorNS.Users();
        LoadPersistentData();
    }

    /// <summary>
    /// Stores synchronously and returns 0. The completion object and method names go unused, and
    /// null data passes null on to the store.
    /// </summary>
    public static int saveDataUnityBucket(string key, string data, string completionGameObjectName, string completionMethodName, string applicationName, bool encrypted) {

        GSLDebug.Log ("GSLStorageEditor - saveDataUnityBucket - bucket: " + applicationName + "key: " + key + " data: " + data);

        byte[] rawData = null;

        if (data != null)
            rawData = Convert.FromBase64String (data);


        SetSaveEditorData(GSLLoginWrapper.getUniqueId(), applicationName, key, rawData);
        return 0;
    }

    /// <summary>
    /// Returns the stored bytes re-encoded as base64, the reverse of the save path; the result and
    /// update names are ignored. A user or bucket not seen before is created empty by the indexers
    /// along the way.
    /// </summary>
    public static string loadDataUnityBucket(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName, string applicationName, bool decrypt) {

        GSLDebug.Log ("GSLStorageEditor - loadDataUnityBucket - pre-load - bucket: " + applicationName + "key: " + key);

        String data = Convert.ToBase64String (users[GSLLoginWrapper.getUniqueId()] [applicationName] [key]);
        GSLDebug.Log ("GSLStorageEditor - loadDataUnityBucket - post-load - bucket: " + applicationName + "key: " + key + " data: " + data);
        return data;

    }

    /// <summary>
    /// Writes to the same store as the sync save, then reports "StorageOperationResultSuccess" as a
    /// string message to the completion object before returning 1.
    /// </summary>
    public static int saveDataUnityBucketAsync(string key, string data, string completionGameObjectName, string completionMethodName, string applicationName, bool encrypted) {

        GSLDebug.Log ("GSLStorageEditor - saveDataUnityBucketAsync - bucket: " + applicationName + "key: " + key + " data: " + data);

        byte[] rawData = null;

        if (data != null)
            rawData = Convert.FromBase64String (data);

        SetSaveEditorData(GSLLoginWrapper.getUniqueId(), applicationName, key, rawData);
        SendCompletionMessage(completionGameObjectName, completionMethodName, "StorageOperationResultSuccess", "string");
        return 1;
    }

    /// <summary>
    /// Forwards each entry separately to GSLStorageWrapper.saveByteDataAsync in dictionary
    /// enumeration order, and returns 1 whatever those calls report.
    /// </summary>
    public static int saveBatchByteDataAsync(Dictionary<string, byte[]> dict, string updateGameObjectName, string updateMethodName, string bucketName, bool encrypt) {

        foreach (KeyValuePair<string,byte[]> entry in dict) {
            GSLStorageWrapper.saveByteDataAsync (entry.Key, entry.Value, updateGameObjectName, updateMethodName, bucketName, encrypt);
        }

        return 1;

    }

    public static int loadDataUnityBucketAsync(string key, string resultGameObjectName, string resultMethodName, string updateGameObjectName, string updateMethodName, string applicationName, bool decrypt, string dataType) {

        GSLDebug.Log ("GSLStorageEditor - loadDataUnityBucket - pre-load - bucket: " + applicationName + "key: " + key);
        
        byte[] data = users[GSLLoginWrapper.getUniqueId()] [applicationName] [key];
        GSLDebug.Log ("GSLStorageEditor - loadDataUnityBucket - post-load - bucket: " + applicationName + "key: " + key + " data: " + data);

        string editorData = null;

        // With data present, "string" gives UTF-8 text and "byteArray" gives base64, which
        // SendCompletionMessage decodes back to bytes before delivery; an unknown type or missing
        // data leaves editorData null.
        if(data != null)
            switch(dataType) {

                case "string":
                    editorData = System.Text.Encoding.UTF8.GetString(data);
                break;

                case "byteArray":
                    editorData = Convert.ToBase64String (data);
                break;

                default:
                    GSLDebug.Log ("GSLStorageEditor - Unknown dataType in loadDataUnityBucketAsync!");
                break;
            }

        // Sent even when editorData is null, so for a "string" request with nothing stored the
        // receiver gets a null message.
        SendCompletionMessage(resultGameObjectName, resultMethodName, editorData, dataType);

        return 1;
    }

    public static void emptyBucketUnity(string bucketName) {
        GSLDebug.Log ("GSLStorageEditor - emptyBucketUnity - bucket: " + bucketName);
        // Assigning null goes through the Buckets setter, which removes the bucket; the next
        // access recreates it empty.
        users[GSLLoginWrapper.getUniqueId ()] [bucketName] = null;
        PersistData ();
    }

    /// <summary>
    /// Each single write rewrites the whole file, so the cost of a save grows with the total amount
    /// of stored data.
    /// </summary>
    static void SetSaveEditorData(string userID, string bucketName, string keyName, byte[] data) {
        users[userID][bucketName][keyName] = data;
        PersistData();
    }

    static void PersistData() {
        GSLDebug.Log("GSLStorageEditor - writing data to file");
        // Users.ToString produces JSON-shaped text that FromString reads back through MiniJSON at
        // the next load.
        File.WriteAllText(persistentDataLocation, users.ToString());
    }

    /// <summary>
    /// Clears memory and removes the file; File.Delete does nothing when the file is already gone.
    /// </summary>
    public static void DeleteAllData() {
        GSLDebug.Log("GSLStorageEditor - clearing all data");
        users = new GSLStorageEditorNS.Users();
        File.Delete(persistentDataLocation);
    }

    static void LoadPersistentData() {
        if (File.Exists(persistentDataLocation)) {
            GSLDebug.Log("GSLStorageEditor - loading data from file: " + persistentDataLocation);
            SetUsersData(File.ReadAllText(persistentDataLocation));
        } else
            GSLDebug.Log("GSLStorageEditor - no file found at path: " + persistentDataLocation);
    }

    static void SetUsersData(string data) {
        GSLDebug.Log ("GSLStorageEditor - setting users data");
        users.FromString (data);
    }

    /// <summary>
    /// Finds the receiver by name with GameObject.Find, which only sees active objects; if no match
    /// is found, nothing is sent. "byteArray" messages must be base64 and are delivered as byte[].
    /// </summary>
    public static void SendCompletionMessage(string gameObjectName, string methodName, string message, string dataType = "string") {
        
        GSLDebug.Log ("GSLStorageEditor - SendCompletionMessage - gameObjectName: " + gameObjectName + " message: " + message);
        
        GameObject gob = GameObject.Find(gameObjectName);
        if(gob != null) {
			switch(dataType) {

                case "string": 
                    gob.SendMessage(methodName, message); 
                break;
                
                case "byteArray": 
                    gob.SendMessage(methodName, Convert.FromBase64String (message)); 
                break;

                default: 
                    GSLDebug.Log ("Unknown data type in GSLStorageEditor!");
                break;
			}

        }
    }
}

namespace GSLStorageEditorNS {
    /// <summary>
    /// Top level of the tree, keyed by user id. The indexer creates a missing user on read, so
    /// lookups never return null, but each lookup of a new id adds a user.
    /// </summary>
    public class Users {
        Dictionary<string, Buckets> buckets = new Dictionary<string, Buckets>();

        public Buckets this[string key] {
            get {
                if(!buckets.ContainsKey(key)) {
                    GSLDebug.Log("GSLStorageEditor - Creating new user: "+key);
                    buckets.Add(key, new Buckets());
                }
                return buckets[key];
            }
        }

        /// <summary>
        /// Writes {"user": {...}, ...} with the output of Buckets.ToString nested inside, putting a
        /// comma only between entries.
        /// </summary>
        public override string ToString() {
            StringWriter writer = new StringWriter();
            writer.WriteLine("{");
            bool first = true;
            foreach (KeyValuePair<string, Buckets> kvp in buckets) {
                if (!first)
                    writer.Write(",\n");
                first = false;
                writer.Write("\t\"" + kvp.Key + "\":\n");
                writer.Write("\t" + kvp.Value.ToString());
            }
            writer.Write("\n}\n");
            return writer.ToString();
        }

        /// <summary>
        /// Replaces the whole map only when the text decodes to a JSON object; null or any other
        /// input keeps the current contents.
        /// </summary>
        public void FromString(string jsonData) {
            if (jsonData != null) {
                Hashtable hashtable = MiniJSON.jsonDecode(jsonData) as Hashtable;
                if (hashtable != null)
                    buckets = Helper.HashtableToBuckets(hashtable);

            }
        }

    }

    /// <summary>
    /// Second level, keyed by bucket name: the getter creates missing buckets, and the setter
    /// removes the entry when given null.
    /// </summary>
    public class Buckets {
        Dictionary<string, Keys> keys = new Dictionary<string, Keys>();

        public Keys this[string key] {
            get {
                if(!keys.ContainsKey(key)) {
                    GSLDebug.Log("GSLStorageEditor - Creating new bucket: "+key);
                    keys.Add(key, new Keys());
                }
                return keys[key];
            }
            set {
                if (value == null)
                    keys.Remove(key);
                else
                    keys[key] = value;
            }
        }

        /// <summary>
        /// Uses the same layout as Users.ToString with one more tab of indent, and closes with
        /// "\n\t}" so the nesting lines up in the file.
        /// </summary>
        public override string ToString() {
            StringWriter writer = new StringWriter();
            writer.WriteLine("{");
            bool first = true;
            foreach (KeyValuePair<string, Keys> kvp in keys) {
                if (!first)
                    writer.Write(",\n");
                first = false;
                writer.Write("\t\t\"" + kvp.Key + "\":\n");
                writer.Write("\t" + kvp.Value.ToString());
            }
            writer.Write("\n\t}");
            return writer.ToString();
        }

        /// <summary>
        /// Builds a Buckets object from a decoded hashtable, converting the inner level with
        /// Helper.HashtableToKeys; a null input yields an empty Buckets.
        /// </summary>
        public static Buckets HashtableToBuckets(Hashtable input) {
            Buckets buckets = new Buckets();
            if (input != null) {
                buckets.keys = Helper.HashtableToKeys(input);
            }
            return buckets;
        }
    }
}

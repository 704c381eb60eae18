using System;
using System.Xml;
using UnityEngine;
using System.Runtime.InteropServices;
using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;

public class GSLLoginWrapper : MonoBehaviour
{	
	static GSLLocalizationProvider localizationProvider = null;
	private static string loginWrapperGameObjectNameStr = null;
	
	public delegate void GetRealmsCompleteListener(string[] realms);

	private static event GetRealmsCompleteListener getRealmsListeners;
	
	public enum LoginStatus
	{ 
		InvalidLogin = -1, 	
		ValidLogin = 1, 
		ResetPasswordRequired = -2, 
		TemporaryPasswordExpired= -3, 
		AccountLocked= -4
	};
	
#if UNITY_IOS 
	[DllImport ("__Internal")]
	private static extern bool isLoggedInOnlineModeUnity();
	
	[DllImport ("__Internal")]
	private static extern bool isLoggedInOfflineModeUnity();
			
	[DllImport ("__Internal")]
	private static extern bool isLoggedInUnity();
	
	[DllImport ("__Internal")]
	private static extern void logoutUnity();
	
	[DllImport ("__Internal")]
	private static extern int logoutWithCallbackUnityO(String gameObjectNamePtr,String methodName);
	
	[DllImport ("__Internal")]
	private static extern void deauthorizeUnity();

	[DllImport ("__Internal")]
	private static extern void lastStatusReceivedFailureUnity();

	[DllImport ("__Internal")]
	private static extern string getExpirationUnity();
	
	[DllImport ("__Internal")]
	private static extern string getUserIdentityUnity();
		
	[DllImport ("__Internal")]
	private static extern string getUniqueIdUnity();

	[DllImport ("__Internal")]
	private static extern string getAuthenticationTokenUnity();
	
	[DllImport ("__Internal")]
	private static extern string getBusinessKeyUnity();
	
	[DllImport ("__Internal")]
	private static extern string getDisplayNameUnity();
		
	[DllImport ("__Internal")]
	private static extern string getUserIdUnity();
	
	[DllImport ("__Internal")]
	private static extern bool isOptedInUnity();

	[DllImport ("__Internal")]
	private static extern bool isBannedUnity();

	[DllImport ("__Internal")]
	private static extern string getBanReasonUnity();

	[DllImport ("__Internal")]
	private static extern bool isAdministratorUnity();
	
	[DllImport ("__Internal")]
	private static extern bool isModeratorUnity();
	
	[DllImport ("__Internal")]
	private static extern bool isStudentUnity();
	
	[DllImport ("__Internal")]
	private static extern bool isTeacherUnity();

	[DllImport ("__Internal")]
	private static extern string getBundleIdentifierUnity();

	[DllImport ("__Internal")]
	private static extern string getApplicationVersionUnity();

	[DllImport ("__Internal")]
	private static extern bool hasEntitlementUnity(string entitlement, bool showPopupWhenNoEntitlement);
	
	[DllImport ("__Internal")]
	private static extern void setEntitlementsEnabledUnity(bool enable);
	
#endif
	
	//called by GSLManager Init 
	void Awake()
	{
		if (loginWrapperGameObjectNameStr == null)
		{
			DontDestroyOnLoad(gameObject);
			loginWrapperGameObjectNameStr = gameObject.name;
		}
	}
	
	private static string loginWrapperGameObjectName
	{
		get
		{
			if (loginWrapperGameObjectNameStr == null)
				GSLDebug.LogError("GSLLoginWrapper.cs MUST be attached to a GameObject!");
			
			return loginWrapperGameObjectNameStr;
		}
	}

	public static GSLLoginWrapper.LoginStatus login(string username, string password, string realm, string gameObjectName, string methodName)
	{
#if UNITY_IOS		
		//ios implementation happens in GSLStatusManager... sorry
#endif
		
#if UNITY_ANDROID
		//android implementation happens in GSLStatusManager... sorry
#endif

		//you are using the windows platform, login is always successful
		return LoginStatus.ValidLogin;
	}
	
	/// <summary>
	/// Logout of Smartforce Library
	/// @return true if logout was successful or false if not
	/// </summary>
	public static bool logout()
	{
		bool success = false;

#if UNITY_IOS && !UNITY_EDITOR
		GSLLoginWrapper.logoutUnity();
		success = true;
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		obj.CallStatic("logout"); 
		success = true;
#endif

		return true;
	}
	
	/// <summary>
	/// Logout of Smartforce Library with a callback when the logout has been successfully completed.
	/// Use this when you need the SDK to logout before the user quits the app
	/// @param gameObjectName the name of the GameObject in the unity hierarchy which the Callback will be sent too
	/// @param methodName the mtheod name which the Callback will be sent too
	/// @return 0 if the logout was asynchronous, 1 if it was on the main thread and was successful, -1 if not.
	/// </summary>
	public static int logoutWithCallback(String gameObjectName, String methodName)
	{
#if UNITY_IOS && !UNITY_EDITOR
		return GSLLoginWrapper.logoutWithCallbackUnityO(gameObjectName,methodName);
#endif
#if UNITY_ANDROID && !UNITY_EDITOR		
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		obj.CallStatic("logout");   //no callback just always call it.. 
		return 0;
#endif
		//else do nothing on unsupported platforms.
		return 0;
	}
		
	public static void deauthorize()
	{	
#if UNITY_IOS && !UNITY_EDITOR
		GSLLoginWrapper.deauthorizeUnity();	
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		obj.CallStatic("deauthorize");
#endif
		//else do nothing on unsupported platforms.

	}
	
	public static bool isLoggedIn()
	{
		bool success = false;
#if UNITY_IOS && !UNITY_EDITOR
		success = GSLLoginWrapper.isLoggedInUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		success = obj.CallStatic<bool>("isLoggedIn");
#endif
		return success;
	}

	public static bool isLoggedInOfflineMode()
	{
		bool success = false;
#if UNITY_IOS && !UNITY_EDITOR
		success = GSLLoginWrapper.isLoggedInOfflineModeUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		success = obj.CallStatic<bool>("isLoggedInOfflineMode");
#endif
		return success;
	}
	
	public static bool isLoggedInOnlineMode()
	{
		bool success = false;
#if UNITY_IOS && !UNITY_EDITOR
		success = GSLLoginWrapper.isLoggedInOnlineModeUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		success = obj.CallStatic<bool>("isLoggedInOnlineMode");
#endif
		return success;
	}
	
	/**
	 * Returns the expiration
	 * in UTC time in "YYYY-MM-DDThh:mmTZD" format, e.g. 2014-01-01T14:50-07:00 ))
	 */ 
	public static DateTime getExpiration()
	{
		string iso8601FormatedDate = null;
		
#if UNITY_IOS && !UNITY_EDITOR
		iso8601FormatedDate = GSLLoginWrapper.getExpirationUnity();
		return DateExtension.ParseISO8601Date(iso8601FormatedDate);
#endif
#if UNITY_ANDROID && !UNITY_EDITOR		
		
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		iso8601FormatedDate = obj.CallStatic<string>("getExpirationIso8601UTC"); 
		
		return DateTime.Parse(iso8601FormatedDate);
#endif		
		return default(DateTime);
	}
	
	/**
	* Returns the offline expiration
	 * in local time in "YYYY-MM-DDThh:mmTZD" format, e.g. 2014-01-01T14:50-07:00 ))
	 */ 
	 public static DateTime getOfflineExpiration()
	{
		string iso8601FormatedDate = null;
		
#if UNITY_IOS && !UNITY_EDITOR
		iso8601FormatedDate = GSLLoginWrapper.getExpirationUnity();
		return DateExtension.ParseISO8601Date(iso8601FormatedDate);
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		iso8601FormatedDate = obj.CallStatic<string>("getOfflineExpirationIso8601"); 
		
		return DateTime.Parse(iso8601FormatedDate);
#endif		
		return default(DateTime);
	}
	
	public static string getUserIdentity()
	{
		string userIdentity = null;
#if UNITY_IOS && !UNITY_EDITOR
		userIdentity = GSLLoginWrapper.getUserIdentityUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		userIdentity = obj.CallStatic<string>("getUserIdentity");
#endif
		return userIdentity;
	}

	public static string getUniqueId()
	{
		string uniqueId = null;
#if UNITY_IOS && !UNITY_EDITOR
		uniqueId = GSLLoginWrapper.getUniqueIdUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		uniqueId = obj.CallStatic<string>("getUniqueId");
#endif
#if UNITY_EDITOR
		Debug.Log("Retrieving UniqueId from Editor");
		uniqueId = "NotUniqueId";
#endif
		//else do nothing on unsupported platforms.
		return uniqueId;
	}
	
	public static string getBusinessKey()
	{
		string businessKey = null;
#if UNITY_IOS && !UNITY_EDITOR
		businessKey = GSLLoginWrapper.getBusinessKeyUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		businessKey = obj.CallStatic<string>("getBusinessKey");
#endif
		//else do nothing on unsupported platforms.
		return businessKey;
	}
	
	public static string getDisplayName()
	{
		string displayName = null;
#if UNITY_IOS && !UNITY_EDITOR
		displayName = GSLLoginWrapper.getDisplayNameUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		displayName = obj.CallStatic<string>("getDisplayName");
#endif
		//else do nothing on unsupported platforms.
		return displayName;
	}
			
	public static string getUserId()
	{
		string userId = null;
#if UNITY_IOS && !UNITY_EDITOR
		userId = GSLLoginWrapper.getUserIdUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		userId = obj.CallStatic<string>("getUserId");
		
#endif
		return userId;
	}
	
	public static bool isOptedIn()
	{
		bool success = false;
#if UNITY_IOS && !UNITY_EDITOR
		success = GSLLoginWrapper.isOptedInUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		success = obj.CallStatic<bool>("isOptedIn");
#endif
		return success;
	}

	public static bool isBanned()
	{
		bool success = false;
#if UNITY_IOS && !UNITY_EDITOR
		success = GSLLoginWrapper.isBannedUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		success = obj.CallStatic<bool>("isBanned");
#endif
		return success;
	}

	public static string getBanReason()
	{
		string banReason = null;
#if UNITY_IOS && !UNITY_EDITOR
		banReason = GSLLoginWrapper.getBanReasonUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		banReason = obj.CallStatic<string>("getBanReason");
#endif
		return banReason;
	}

	/// <summary>
	///  Is the user entitled to this entitlement
	///  @param entitlement the module name of the package you are checking
	///  @return true if the user is entitled, false if not
	/// </summary>
	public static bool hasEntitlement(string entitlement)
	{
		bool success = true;

#if UNITY_IOS && !UNITY_EDITOR
		success = GSLLoginWrapper.hasEntitlementUnity(entitlement, true);
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		success = obj.CallStatic<bool>("hasEntitlement", entitlement, true);
#endif

#if UNITY_EDITOR || UNITY_STANDALONE_WIN
   		GSLDebug.Log("isEntitled: Your platform is unsupported");
#endif
		
		return success;
	}
	
	/// <summary>
	///  Allow the user to bypass entitlements completely.
	/// Use with caution. 
	/// </summary>
	public static void setEntitlementsEnabled(bool enable)
	{
#if UNITY_IOS && !UNITY_EDITOR
		GSLLoginWrapper.setEntitlementsEnabledUnity(enable);
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		obj.CallStatic("setEntitlementsEnabled", enable);
#else
		GSLDebug.Log("Setting entitlements enabled:"+enable);
#endif
	}
	
	/**
	 * return the EID token.
	 * This method is only useful for calling our servers. I.e Uploading scores or sharing replays.
	 * Using this token to sign or decrypt data is not secure and will not be supported.
	 */
	public static string getAuthenticationToken()
	{
		string eidToken = null;

#if UNITY_IOS && !UNITY_EDITOR
		eidToken = GSLLoginWrapper.getAuthenticationTokenUnity();
#endif
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
   		GSLDebug.Log("getAuthenticationToken: Your platform is unsupported");
#endif
		
		return eidToken;
	}

	 public static string getMasterKey()
	{
		string masterKey = null;
		return masterKey;
	}


	public static bool checkEntitlement()
	{
		return checkEntitlement(null);
	}

	public static bool checkEntitlement(string entitlement)
	{
		return true;
	}
	
	public static bool isAdministrator() 
	{
		bool isAdministrator = false;
		
#if UNITY_IOS && !UNITY_EDITOR
		isAdministrator = GSLLoginWrapper.isAdministratorUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		isAdministrator = obj.CallStatic<bool>("isAdministrator");
#endif
		return isAdministrator;	
	}
		
	public static bool isModerator() 
	{
		bool isModerator = false;
#if UNITY_IOS && !UNITY_EDITOR
		isModerator = GSLLoginWrapper.isModeratorUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		isModerator = obj.CallStatic<bool>("isModerator");
#endif
		return isModerator;	
	}
	
	public static bool isStudent() 
	{
		bool isStudent = true;
#if UNITY_IOS && !UNITY_EDITOR
		isStudent = GSLLoginWrapper.isStudentUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		isStudent = obj.CallStatic<bool>("isStudent");
#endif
		return isStudent;	
	}
	
	public static bool isTeacher() 
	{
		bool isTeacher = false;
#if UNITY_IOS && !UNITY_EDITOR
		isTeacher = GSLLoginWrapper.isTeacherUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		isTeacher = obj.CallStatic<bool>("isTeacher");
#endif
		return isTeacher;
	}
	
	public static string getBundleId()
	{
		string bundleId = null;
#if UNITY_IOS
		bundleId = GSLLoginWrapper.getBundleIdentifierUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		bundleId = obj.CallStatic<string>("getBundleId");
#endif
		return bundleId;
	}


	public static string getApplicationVerson()
	{
		string appVersion = null;
#if UNITY_IOS
		appVersion = GSLLoginWrapper.getApplicationVersionUnity();
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject obj = new AndroidJavaObject("com.talremex.GSLAndroid.GSLWrapper");
		appVersion = obj.CallStatic<string>("getApplicationVersion");
#endif
		return appVersion;
	}
}

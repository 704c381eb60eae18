using UnityEngine;
/// <summary>
/// Base class for login.
/// Add this script to a single object in your loading scene.
/// 
/// Client must provide:
/// Create an entitlementsId begining with U1001,U1002 etc.
/// 
/// </summary>

public class GSLLoginBehaviour : MonoBehaviour {

	public string entitlementsId = null;
	
	public bool disableLogin = false;
	public bool disableEntitlements = false;
	
	void Start () {
		if (disableLogin)
		{
			GSLInitWrapper.disableGSLAndUseStorageStub();
		}
		
		// Both entitlement settings are passed before Init runs.
		GSLInitWrapper.setEntitlementId(entitlementsId);
		GSLInitWrapper.disableEntitlements(disableEntitlements);
				
		// The object's name and the handler's name go as strings, so renaming either the
		// GameObject or OnStatusChanged breaks the callback.
		GSLInitWrapper.Init(gameObject.name, "OnStatusChanged", false);
	}

	void OnStatusChanged(string message) 
	{
		GSLDebug.Log("OnStatusChanged message: "+message);
				
		switch (message) 
		{
		case "sessionAvailableNeedsAck":
			GSLDebug.Log("Successful init, we are logged in");	
			Time.timeScale = 1; 

			GSLInitWrapper.acknowledgeStateChange(message);
			break;
		
		// Pauses the game; only the available and changed cases set timeScale back to 1.
		case "sessionUnavailableNeedsAck":
			GSLInitWrapper.acknowledgeStateChange(message);
			//The user must login, isBanned or not authenticated 
			Time.timeScale = 0;
			break;
			
		case "sessionChangedNeedsAck":
			//Successful login - but a different user is logged in than last launch
			Time.timeScale = 1; 
	
			GSLInitWrapper.acknowledgeStateChange(message);
			break;
			
		case "sessionIsSuspendingNeedsAck":
			GSLInitWrapper.acknowledgeStateChange(message);
			//Result of verifyCredentials with a valid, but old token (not yet expired)
			break;
						
		case "sessionOnline":
			GSLDebug.Log("sessionOnline");
			break;	
		
		case "sessionOffline":
			GSLDebug.Log("sessionOffline");
			break;	

		// Unknown messages are logged but never acknowledged.
		default:
			GSLDebug.LogWarning("OnStatusChanged: Unknown message: "+message);
			break;
		}
	}
}

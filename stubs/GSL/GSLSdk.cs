// Stand-in for the GSL SDK's native side (the iOS sign-in, cloud-storage and eReader library behind the 001
// wrappers' [DllImport("__Internal")]): "__Internal" resolves to the export layer stubs/GSLNative/GSLNative.c,
// which hands each call to Answer below. One stand-in user signs in on init; storage is kept as files under
// <persistentDataPath>/GSLStorage; entitlements always refuse; messages to the game go through UnitySendMessage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GSLNative
{
	internal static class GSLSdk
	{
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate IntPtr Handler(IntPtr name, int argc, IntPtr argv);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate void SetHandler(Handler handler);

		static readonly Handler _handler = Call;
		static IntPtr _library;

		const string UserId = "1001", UniqueId = "standin-user-1001", Identity = "player1001", DisplayName = "Player";

		static bool _signedIn;
		static string _statusObject, _statusMethod, _token, _entitlementId;
		static DateTime _expiration = DateTime.Now;
		static int _lastOperation;
		static readonly HashSet<int> _finished = new HashSet<int>();

		[ModuleInitializer]
		internal static void Register()
		{
			AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) => name == "__Internal" ? Library() : IntPtr.Zero;
		}

		static IntPtr Library()
		{
			if (_library == IntPtr.Zero)
			{
				_library = NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(typeof(GSLSdk).Assembly.Location), "libGSLNative.so"));
				Marshal.GetDelegateForFunctionPointer<SetHandler>(NativeLibrary.GetExport(_library, "GSLNative_SetHandler"))(_handler);
			}
			return _library;
		}

		// a restart of the app: the SDK's memory is gone, its files stay
		internal static void Reset()
		{
			_signedIn = false;
			_statusObject = _statusMethod = _token = _entitlementId = null;
			_finished.Clear();
		}

		static IntPtr Call(IntPtr name, int argc, IntPtr argv)
		{
			string[] args = new string[argc];
			for (int i = 0; i < argc; i++)
			{
				args[i] = Marshal.PtrToStringUTF8(Marshal.ReadIntPtr(argv, i * IntPtr.Size));
			}
			string answer = null;
			try
			{
				answer = Answer(Marshal.PtrToStringUTF8(name), args);
			}
			catch (Exception e)
			{
				StandIn.LogException(e);
			}
			return answer == null ? IntPtr.Zero : Marshal.StringToCoTaskMemUTF8(answer);
		}

		static string Answer(string name, string[] a)
		{
			switch (name)
			{
				// session and login queries
				case "initUnityO":
					_signedIn = true;
					_token = Guid.NewGuid().ToString("N");
					_expiration = DateTime.Now.AddDays(30);
					_statusObject = a[0];
					_statusMethod = a[1];
					Send(a[0], a[1], "sessionAvailableNeedsAck");
					Send(a[0], a[1], "sessionOnline");
					Send(a[2], a[3], "keychainUpdated");
					return "1";
				case "logoutUnity":
				case "deauthorizeUnity":
					SignOut();
					return null;
				case "logoutWithCallbackUnityO":
					SignOut();
					Send(a[0], a[1], "logoutComplete");
					return "0";
				case "isLoggedInUnity":
				case "isLoggedInOnlineModeUnity":
					return Flag(_signedIn);
				case "isLoggedInOfflineModeUnity":
					return Flag(false);
				case "getExpirationUnity":
					return _expiration.ToString("yyyy-MM-dd'T'HH:mmzzz", CultureInfo.InvariantCulture);
				case "getAuthenticationTokenUnity":
					return _token;
				case "getUserIdUnity":
					return UserId;
				case "getUniqueIdUnity":
					return UniqueId;
				case "getUserIdentityUnity":
				case "getBusinessKeyUnity":
					return Identity;
				case "getDisplayNameUnity":
					return DisplayName;
				case "getBanReasonUnity":
					return "";
				case "isOptedInUnity":
				case "isStudentUnity":
					return Flag(true);
				case "isBannedUnity":
				case "isAdministratorUnity":
				case "isModeratorUnity":
				case "isTeacherUnity":
					return Flag(false);
				case "getBundleIdentifierUnity":
					return Application.identifier;
				case "getApplicationVersionUnity":
					return Application.version;
				case "isDebugBuild":
					return Flag(Debug.isDebugBuild);
				// entitlements: the id is kept, no entitlement is ever granted
				case "setEntitlementIdUnity":
					_entitlementId = a[0];
					return null;
				case "getEntitlementIdUnity":
					return _entitlementId;
				case "hasEntitlementUnity":
					Debug.Log("[GSL] no entitlement " + a[0]);
					return Flag(false);
				// storage
				case "saveDataUnityBucket":
				case "saveDataUnityBucketAsync":
					Store(a[4], a[0], a[1]);
					Send(a[2], a[3], "StorageOperationResultSuccess");
					return name == "saveDataUnityBucket" ? "1" : Operation();
				case "saveBatchDataUnityBucketAsync":
					foreach (JProperty entry in JObject.Parse(a[0]).Properties())
					{
						Store(a[3], entry.Name, (string) entry.Value);
					}
					Send(a[1], a[2], "StorageOperationResultSuccess");
					return Operation();
				case "loadDataUnityBucket":
					return Stored(a[6], a[0]);
				case "loadDataUnityBucketAsync":
					Send(a[2], a[3], a[1].Replace("</GSLDOC>", "<Data>" + Stored(a[6], a[0]) + "</Data></GSLDOC>"));
					return Operation();
				case "getStatusUnity":
					return Flag(_finished.Contains(int.Parse(a[0])));
				case "emptyBucketUnity":
					Delete(BucketFolder(a[0]));
					return null;
				case "emptyCloudStorageUnity":
				case "deleteLocalStorageUnity":
					Delete(StorageFolder);
					return null;
				case "getIndexBucketDataUnity":
					return Names(StorageFolder, Directory.GetDirectories);
				case "getBucketDataWithNameUnity":
					return Names(BucketFolder(a[0]), Directory.GetFiles);
				case "isStorageReady":
					return Flag(true);
				case "getSyncError":
					return "0";
				case "deleteKeychainContentsUnity":
					_signedIn = false;
					_token = null;
					return null;
				case "forceRestartUnity":
					Debug.Log("[GSL] forceRestartUnity: " + a[0]);
					Application.Quit();
					return null;
				// the rest only records what it is given
				default:
					Debug.Log("[GSL] " + name + "(" + string.Join(", ", a) + ")");
					return null;
			}
		}

		static string Flag(bool value) { return value ? "1" : "0"; }

		static void Send(string gameObjectName, string methodName, string message)
		{
			if (!string.IsNullOrEmpty(gameObjectName) && !string.IsNullOrEmpty(methodName))
			{
				StandIn.UnitySendMessage(gameObjectName, methodName, message);
			}
		}

		static void SignOut()
		{
			_signedIn = false;
			_token = null;
			_expiration = DateTime.Now;
			Send(_statusObject, _statusMethod, "sessionUnavailableNeedsAck");
		}

		static string Operation()
		{
			_finished.Add(++_lastOperation);
			return _lastOperation.ToString();
		}

		static string StorageFolder { get { return Path.Combine(Application.persistentDataPath, "GSLStorage"); } }

		static string BucketFolder(string bucket) { return Path.Combine(StorageFolder, Uri.EscapeDataString(bucket ?? "default")); }

		static string KeyFile(string bucket, string key) { return Path.Combine(BucketFolder(bucket), Uri.EscapeDataString(key)); }

		static void Store(string bucket, string key, string base64)
		{
			if (base64 == null)
			{
				File.Delete(KeyFile(bucket, key));
				return;
			}
			Directory.CreateDirectory(BucketFolder(bucket));
			File.WriteAllText(KeyFile(bucket, key), base64);
		}

		static string Stored(string bucket, string key)
		{
			string file = KeyFile(bucket, key);
			return File.Exists(file) ? File.ReadAllText(file) : null;
		}

		static void Delete(string folder)
		{
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}

		static string Names(string folder, Func<string, string[]> list)
		{
			string[] names = Directory.Exists(folder) ? list(folder).Select(p => Uri.UnescapeDataString(Path.GetFileName(p))).OrderBy(n => n).ToArray() : new string[0];
			return JsonConvert.SerializeObject(names);
		}
	}
}

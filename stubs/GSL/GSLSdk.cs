// Stand-in for the GSL SDK's native side (the iOS sign-in, cloud-storage and eReader library behind the 001
// wrappers' [DllImport("__Internal")]) and for the PPEG iOS bridge's plug-in: "__Internal" resolves to the
// export layer stubs/GSLNative/GSLNative.c, which hands each call to Answer below. One stand-in user signs in on
// init; storage is kept as files under <persistentDataPath>/GSLStorage; entitlements always refuse; the eReader's
// books are <persistentDataPath>/GSLRewards.json; installed apps are the host's UNITY_INSTALLED_APPS; messages
// to the game go through UnitySendMessage.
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
				// eReader rewards
				case "getBooksUnityO":
					return Reply(a[1], a[2], new JArray(Books().Where(b => a[0].Split(';').Contains((string) b["id"]))));
				case "getBookUnityO":
					JToken book = Books().FirstOrDefault(b => (string) b["id"] == a[0]);
					return Reply(a[1], a[2], book == null ? "" : book.ToString(Formatting.None));
				case "getReadBooksUnityO":
					return Reply(a[0], a[1], new JArray(ReadBooks()));
				case "getMostRecentReadBooksUnityO":
					return Reply(a[1], a[2], new JArray(ReadBooks().OrderByDescending(b => (double) b["timestamps"]).Take(int.Parse(a[0]))));
				case "getUnrewardedUnityO":
				case "getAnsweredUnityO":
					return Reply(a[2], a[3], Questions(Books().Where(b => (string) b["id"] == a[0]), int.Parse(a[1]), name == "getUnrewardedUnityO"));
				case "getAllUnrewardedUnityO":
				case "getAllAnsweredUnity":
					return Reply(a[0], a[1], Questions(Books(), -1, name == "getAllUnrewardedUnityO"));
				case "markRewardedUnity":
				case "disposeUnity":
					JArray books = Books();
					foreach (JToken question in AllQuestions(books.Where(b => (string) b["id"] == a[0])).Where(q => (int) q["id"] == int.Parse(a[1])).ToList())
					{
						if (name == "markRewardedUnity")
						{
							question["rewardedFlag"] = true;
						}
						else
						{
							question.Remove();
						}
					}
					File.WriteAllText(RewardsFile, books.ToString());
					return null;
				case "syncResponsesFromEreaderUnityO":
					return Reply(a[1], a[2], "success");
				case "getFavoritesUnity":
					string favoritesJson = JsonConvert.SerializeObject(Favorites());
					Send(a[0], a[1], favoritesJson);
					return favoritesJson;
				case "setFavoriteUnity":
				case "deleteFavoriteUnity":
					List<string> favorites = Favorites();
					bool changed = name == "setFavoriteUnity" ? !favorites.Contains(a[0]) : favorites.Remove(a[0]);
					if (name == "setFavoriteUnity" && changed)
					{
						favorites.Add(a[0]);
					}
					File.WriteAllText(FavoritesFile, JsonConvert.SerializeObject(favorites));
					Send(a[1], a[2], changed ? "success" : "failure");
					return Flag(changed);
				case "isFavoriteUnity":
					bool favorite = Favorites().Contains(a[0]);
					Send(a[1], a[2], favorite ? "true" : "false");
					return Flag(favorite);
				// the PPEG iOS bridge: an app is installed when the host lists its URL scheme
				case "_CheckURLSchemeStatus":
					return Flag(Installed(a[0]));
				case "_LaunchPlanetPlanners":
				case "_LaunchEmbeddedGame":
					string scheme = name == "_LaunchEmbeddedGame" ? a[0] : (string) JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "GSLConfig", "AllAppURLSchemes.json")))["Planet Planners"];
					bool installed = Installed(scheme);
					Debug.Log("[GSL] launching " + scheme + (installed ? "" : ": not installed"));
					return Flag(installed);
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

		static string Reply(string gameObjectName, string methodName, object answer)
		{
			Send(gameObjectName, methodName, answer is JToken ? ((JToken) answer).ToString(Formatting.None) : (string) answer);
			return Operation();
		}

		static string RewardsFile { get { return Path.Combine(Application.persistentDataPath, "GSLRewards.json"); } }

		static string FavoritesFile { get { return Path.Combine(Application.persistentDataPath, "GSLFavorites.json"); } }

		static JArray Books() { return File.Exists(RewardsFile) ? JArray.Parse(File.ReadAllText(RewardsFile)) : new JArray(); }

		static IEnumerable<JToken> ReadBooks() { return Books().Where(b => (int) b["progress"] > 0); }

		static IEnumerable<JToken> AllQuestions(IEnumerable<JToken> books)
		{
			return books.SelectMany(b => ((JObject) b["questions"]).Properties().SelectMany(p => p.Value));
		}

		// the questions of the books (of one group, unless -1): answered ones, or answered right and not yet rewarded
		static JArray Questions(IEnumerable<JToken> books, int group, bool unrewarded)
		{
			return new JArray(AllQuestions(books).Where(q => (group < 0 || (int) q["group_index"] == group) && (int) q["numOfAttempts"] > 0 && (!unrewarded || ((bool) q["success"] && !(bool) q["rewardedFlag"]))));
		}

		static List<string> Favorites()
		{
			return File.Exists(FavoritesFile) ? JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(FavoritesFile)) : new List<string>();
		}

		static bool Installed(string scheme)
		{
			string[] apps = (Environment.GetEnvironmentVariable("UNITY_INSTALLED_APPS") ?? "").Split(',');
			return scheme != null && apps.Any(app => string.Equals(app.Trim().TrimEnd(':', '/'), scheme.TrimEnd(':', '/'), StringComparison.OrdinalIgnoreCase));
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

/*
 * Calls the GSL wrapper classes as a game does: init and login, cloud storage and the editor
 * storage file, e-reader rewards, localization tables, configuration overrides, signed config
 * bundles, URL schemes and the PPEG bridge. Most tests use a harness whose scene holds only the
 * GSLWrapper prefab. Results come back through the captured log, through Receiver components named
 * as message targets, and through files in the harness data folder. Asynchronous answers arrive
 * only after StandIn.Frames advances, so tests step frames between a call and its checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JsonFx.Json;
using PlanetPlannersEmbeddedGameBridge;
using Veldarix.ApplicationLauncher;
using StemFramework.Utils;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	// GSL (001) through the GSLWrapper prefab and the SDK stand-in, as a caller and the game call it
	public class GSLTests
	{
		/// <summary>
		/// Keeps each payload sent to OnData in arrival order; tests pass its GameObject's name and
		/// "OnData" as the callback target.
		/// </summary>
		public class Receiver : MonoBehaviour
		{
			public readonly List<object> received = new List<object>();

			void OnData(object data)
			{
				received.Add(data);
			}
		}

		/// <summary>
		/// A small progress record whose level field shows whether a save and a load round-trip.
		/// </summary>
		public class Progress : PlayerProgressData
		{
			public int level;
		}

		/// <summary>
		/// Records each update as "code:success".
		/// </summary>
		public class LanguageListener : GSLLocalizationCallback
		{
			public readonly List<string> updates = new List<string>();

			public void OnLanguageUpdated(string languageCode, bool loadingSuccessful)
			{
				updates.Add(languageCode + ":" + loadingSuccessful);
			}
		}

		/// <summary>
		/// Book b1 has two answered questions in chapter1, the first a success on one attempt and
		/// the second a failure after two; b2 has none, and no question is rewarded.
		/// </summary>
		const string RewardBooks = @"[
			{""id"": ""b1"", ""title"": ""Light"", ""progress"": 100, ""timestamps"": 1700000000000, ""questions"": {""chapter1"": [
				{""id"": 1, ""group_index"": 0, ""numOfAttempts"": 1, ""rewardedFlag"": false, ""user_answer"": 2, ""success"": true, ""status"": ""answered""},
				{""id"": 2, ""group_index"": 1, ""numOfAttempts"": 2, ""rewardedFlag"": false, ""user_answer"": 1, ""success"": false, ""status"": ""answered""}]}},
			{""id"": ""b2"", ""title"": ""Prisms"", ""progress"": 0, ""timestamps"": 1600000000000, ""questions"": {}}]";

		/// <summary>
		/// Passing an earlier DataFolder starts again on the same saved data.
		/// </summary>
		static Harness Wrapper(string dataFolder = null) { return new Harness(new[] { "GSLWrapper" }, dataFolder); }

		[Fact]
		public void GSLLoginBehaviourSignsInActivatesRegisteredObjectsAndTheReadmeExampleRuns()
		{
			using (Harness h = Wrapper())
			{
				// Start as if no login had happened, so the registered object is activated by this
				// one.
				GSLInitWrapper.hasEverLoggedIn = false;
				GameObject registered = new GameObject("registered");
				registered.SetActive(false);
				GSLInitWrapper.RegisterGameObjectForActivationOnGSLLoginSuccess(registered);
				new GameObject("Login").AddComponent<GSLLoginBehaviour>();
				Receiver best = GameObject.Find("Login").AddComponent<Receiver>();
				StandIn.Frames(2);
				// The cohort event is logged in the event logger's line format, with one state and
				// no contexts section.
				Assert.Contains("[Event] actor=USER action=SETTINGS context=cohort states={cohort=None}", h.Log);
				Assert.Contains("GSLInitWrapper.CallbackHandler new GSL status: sessionAvailableNeedsAck\nOnStatusChanged message: sessionAvailableNeedsAck\nSuccessful init", h.Log);
				Assert.True(registered.activeSelf);
				StandIn.Frames(1);
				// One frame later the LaunchGames bucket holds a JSON object keyed by the running
				// app version.
				Assert.Contains("{\"" + Application.version + "\":\"", GSLStorageWrapper.loadStringData("LaunchGames", "LaunchGameBucket", true));
				// Age setup counts as done only once IsProtected is saved in the GSLProfile
				// bucket.
				Assert.False(GSLInitWrapper.IsAgeSetup());
				GSLStorageWrapper.saveStringData("IsProtected", "1", "GSLProfile", true);
				Assert.True(GSLInitWrapper.IsAgeSetup());

				GSLStorageWrapper.saveStringData("best", "42", "Scores", false);
				Assert.Equal("42", GSLStorageWrapper.loadStringData("best", "Scores", false));
				// The asynchronous load sends "42" to OnData on the Login object one frame later.
				GSLStorageWrapper.loadStringDataAsync("best", "Login", "OnData", null, null, "Scores", false);
				StandIn.Frames(1);
				Assert.Equal(new object[] { "42" }, best.received);
			}
		}

		[Fact]
		public void AnAppOlderThanTheRegionalMinimumGetsTheForcedUpdateAlertInsteadOfInit()
		{
			using (Harness h = Wrapper())
			{
				// The minimum 1.2.0 is above 1.0, the version getApplicationVerson reports in the
				// login-query test, so init is withheld and the update alert is shown instead.
				GSLInitWrapper.GSLRegionalConfiguration.forcedUpdateMinimumVersion = "1.2.0";
				new GameObject("Login").AddComponent<GSLLoginBehaviour>();
				StandIn.Frames(2);
				Assert.Contains("forced update alert (answer to GSLWrapper.HandleNewUpdateAlertCallback)", h.Log);
				Assert.DoesNotContain("CallbackHandler", h.Log);

				// Answering Cancel to the alert asks the application to quit.
				GameObject.Find("GSLWrapper").SendMessage("HandleNewUpdateAlertCallback", "Cancel");
				Assert.True(StandIn.QuitRequested);
			}
		}

		[Fact]
		public void AMinimumVersionThatIsNotAllNumbersSkipsTheVersionCheck()
		{
			using (Harness h = Wrapper())
			{
				// The trailing letter makes the version unparsable, so the check is skipped and
				// logged, and init goes on.
				GSLInitWrapper.GSLRegionalConfiguration.forcedUpdateMinimumVersion = "1.2.0b";
				new GameObject("Login").AddComponent<GSLLoginBehaviour>();
				StandIn.Frames(2);
				Assert.Contains("Ignore version checking!! Verson parse error", h.Log);
				Assert.Contains("OnStatusChanged message: sessionAvailableNeedsAck", h.Log);
			}
		}

		[Fact]
		public void LoginQueriesFollowTheSessionAndEntitlementsAlwaysRefuse()
		{
			using (Harness h = Wrapper())
			{
				Receiver status = new GameObject("Status").AddComponent<Receiver>();
				Receiver done = new GameObject("Done").AddComponent<Receiver>();
				// Within one frame Status gets sessionAvailableNeedsAck and then sessionOnline.
				GSLInitWrapper.Init("Status", "OnData");
				StandIn.Frames(1);
				Assert.Equal(new object[] { "sessionAvailableNeedsAck", "sessionOnline" }, status.received);
				Assert.Equal(new object[] { true, true, "player1001", "1001", "Player", "player1001" }, new object[] { GSLLoginWrapper.isLoggedIn(), GSLLoginWrapper.isLoggedInOnlineMode(),
					GSLLoginWrapper.getUserIdentity(), GSLLoginWrapper.getUserId(), GSLLoginWrapper.getDisplayName(), GSLLoginWrapper.getBusinessKey() });
				// The session expires about 30 days ahead.
				Assert.InRange(GSLLoginWrapper.getExpiration(), DateTime.UtcNow.AddDays(29), DateTime.UtcNow.AddDays(31));
				Assert.NotNull(GSLLoginWrapper.getAuthenticationToken());
				Assert.Equal(new[] { "com.nortatra.photonlink", "1.0" }, new[] { GSLLoginWrapper.getBundleId(), GSLLoginWrapper.getApplicationVerson() });
				GSLInitWrapper.setEntitlementId("U1001");
				Assert.Equal("U1001", GSLInitWrapper.getEntitlementId());
				// With entitlements turned off, even the id just set is refused.
				GSLLoginWrapper.setEntitlementsEnabled(false);
				Assert.False(GSLLoginWrapper.hasEntitlement("U1001"));

				// Logout returns 0 at once; a frame later the status turns unavailable and Done
				// gets exactly one callback.
				Assert.Equal(0, GSLLoginWrapper.logoutWithCallback("Done", "OnData"));
				StandIn.Frames(1);
				Assert.Equal("sessionUnavailableNeedsAck", status.received.Last());
				Assert.Single(done.received);
				Assert.Null(GSLLoginWrapper.getAuthenticationToken());
				Assert.True(GSLLoginWrapper.getExpiration() <= DateTime.UtcNow);
				Assert.Equal(new[] { false, false, false }, new[] { GSLLoginWrapper.isLoggedIn(), GSLLoginWrapper.isLoggedInOnlineMode(), GSLLoginWrapper.isLoggedInOfflineMode() });
			}
		}

		[Fact]
		public void CloudStorageSavesLoadsAndEmptiesBucketsAndKeepsDataOverARestart()
		{
			string folder;
			using (Harness h = Wrapper())
			{
				folder = h.DataFolder;
				Receiver r = new GameObject("Reader").AddComponent<Receiver>();
				// The call returns an operation id; getStatus reports 1 for that id and 0 for the
				// next id, which has not been issued.
				int op = GSLStorageWrapper.saveStringDataAsync("name", "Ada", "Reader", "OnData", "Profile", false);
				Assert.Equal(new[] { 1, 0 }, new[] { GSLStorageWrapper.getStatus(op), GSLStorageWrapper.getStatus(op + 1) });
				GSLStorageWrapper.loadStringDataAsync("name", "Reader", "OnData", null, null, "Profile", false);
				// An asynchronous load of a missing key answers with an empty byte array, while
				// the synchronous loadByteData returns null.
				GSLStorageWrapper.loadByteDataAsync("missing", "Reader", "OnData", null, null, "Profile", false);
				StandIn.Frames(1);
				// Answers arrive in request order: the save's success result, the loaded name,
				// then the missing key's bytes.
				Assert.Equal(new object[] { "StorageOperationResultSuccess", "Ada" }, r.received.Take(2));
				Assert.Empty((byte[]) r.received[2]);
				Assert.Null(GSLStorageWrapper.loadByteData("missing", "Profile", false));

				// The batch can be read at once, and the listings are JSON arrays, here sorted:
				// keys for a bucket, bucket names for the index.
				GSLStorageWrapper.saveBatchStringDataAsync(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }, null, null, "Batch", false);
				Assert.Equal("2", GSLStorageWrapper.loadStringData("b", "Batch", false));
				Assert.Equal("[\"a\",\"b\"]", GSLStorageWrapper.getBucketDataWithName("Batch"));
				Assert.Equal("[\"Batch\",\"Profile\"]", GSLStorageWrapper.getIndexBucketData());
				// Emptying the bucket drops its keys, so the load gives null.
				GSLStorageWrapper.emptyBucket("Batch");
				Assert.Null(GSLStorageWrapper.loadStringData("a", "Batch", false));

				PlayerProgress.GSLSave("slot", new Progress { level = 5 });
				PIIStorage.AsyncSave("pii", new Progress { level = 4 }, "Game", "Reader", "OnData");
			}
			// A new scene on the same data folder reads back the cloud data, progress and PII
			// saved earlier.
			using (Harness h = Wrapper(folder))
			{
				Assert.Equal("Ada", GSLStorageWrapper.loadStringData("name", "Profile", false));
				Assert.Equal(5, PlayerProgress.GSLLoad<Progress>("slot").level);
				Receiver r = new GameObject("Reader").AddComponent<Receiver>();
				PIIStorage.AsyncLoad<Progress>("pii", "Game", "Reader", "OnData");
				StandIn.Frames(1);
				// The PII comes back as the UTF-8 bytes of the saved record's JSON.
				Assert.Equal(4, JsonReader.Deserialize<Progress>(Encoding.UTF8.GetString((byte[]) r.received[0])).level);

				// Clears every bucket and leaves the index empty.
				PIIStorage.EmptyCloudStorage();
				Assert.Equal("[]", GSLStorageWrapper.getIndexBucketData());
			}
		}

		[Fact]
		public void GSLStorageEditorKeepsBucketsPerUserInItsFile()
		{
			using (Harness h = Wrapper())
			{
				Receiver r = new GameObject("Reader").AddComponent<Receiver>();
				// Values go in as Base64, and a load with type "string" returns the decoded text.
				GSLStorageEditor.saveDataUnityBucketAsync("k", Convert.ToBase64String(Encoding.UTF8.GetBytes("hi")), "Reader", "OnData", "B", false);
				GSLStorageEditor.loadDataUnityBucketAsync("k", "Reader", "OnData", null, null, "B", false, "string");
				Assert.Equal(new object[] { "StorageOperationResultSuccess", "hi" }, r.received);
				// The EditorPersistentData file groups buckets under the signed-in user's unique
				// id and stores the Base64 text as it was given.
				string file = File.ReadAllText(Path.Combine(h.DataFolder, "EditorPersistentData"));
				Assert.Contains("\"" + GSLLoginWrapper.getUniqueId() + "\":", file);
				Assert.Contains("\"k\":\"aGk=\"", file);

				GSLStorageEditor.emptyBucketUnity("B");
				// After the bucket is emptied, a load returns an empty string, not null.
				Assert.Equal("", GSLStorageEditor.loadDataUnityBucket("k", null, null, null, null, "B", false));
			}
		}

		[Fact]
		public void TheGameSignsInLogsOutAndResetGameQuitsOnceTheResetProgressIsSaved()
		{
			using (Harness game = Harness.Game())
			{
				StandIn.Frames(1);
				Assert.Contains("OnStatusChanged message: sessionAvailableNeedsAck", game.Log);
				// After a console logout and one frame, init reports that the session is
				// unavailable and the player is not logged in.
				game.Run("console logout", "wait 1");
				Assert.Contains("OnStatusChanged message: sessionUnavailableNeedsAck\nUnsuccessful init, we are NOT logged in", game.Log);

				// resetgame saves the progress with levels locked again, and the quit request
				// comes only on the next frame.
				game.Run("console unlockalllevels", "console resetgame");
				string saved = GSLStorageWrapper.loadStringData("com.nortatra.photonlink_LightSmith", "com.nortatra.photonlink", true);
				Assert.Contains("\"unlocked\":false", saved);
				Assert.False(StandIn.QuitRequested);
				StandIn.Frames(1);
				Assert.True(StandIn.QuitRequested);

				using (Harness again = game.Restart())
				{
					// A restart on the same data finds progress entry 2 still locked, so the reset
					// was saved.
					Assert.False(ProgressManager.Instance.progressData.GetProgressData(2).unlocked);
				}
			}
		}

		[Fact]
		public void EReaderRewardsAnswerFromTheBooksAndChangeWithMarkRewardedDisposeAndFavorites()
		{
			using (Harness h = Wrapper())
			{
				File.WriteAllText(Path.Combine(h.DataFolder, "GSLRewards.json"), RewardBooks);
				ArrayList books = null;
				Book book = null;
				BooksResult read = null;
				RewardsResult rewards = null;
				GSLRewardsWrapper.getBooks(new[] { "b1", "b2" }, list => books = list);
				// getBook returns 0 at once, but with the platform in effect here its callback
				// does not fire, even after a frame.
				Assert.Equal(0, GSLRewardsWrapper.getBook("b2", b => book = b));
				StandIn.Frames(1);
				Assert.Equal(new[] { "Light", "Prisms" }, books.Cast<Book>().Select(b => b.Title));
				Assert.Null(book);
				Book light = (Book) books[0];
				// The parsed b1 has progress 100 and two questions; the second has two attempts,
				// and the first is a success with status answered.
				Assert.Equal(new object[] { 100, 2, 2, true, "answered" }, new object[] { light.Progress, light.questions.Count, light.questions[1].attempts, light.questions[0].Success, light.questions[0].Status });

				// With the platform set to OSXPlayer, getBook answers as well.
				StandIn.Platform = RuntimePlatform.OSXPlayer;
				GSLRewardsWrapper.getBook("b2", b => book = b);
				GSLRewardsWrapper.getMostRecentReadBooks(5, r => read = r);
				GSLRewardsWrapper.getAllUnrewarded(r => rewards = r);
				StandIn.Frames(1);
				Assert.Equal("Prisms", book.Title);
				Assert.Equal(new[] { "b1" }, read.books.Select(b => b.BookId));
				// Only question 1 is listed as unrewarded.
				Assert.Equal(new[] { 1 }, rewards.questions.Select(q => q.ID));

				// After question 1 is marked rewarded and question 2 is disposed of, the answered
				// list holds one question, and it is rewarded.
				GSLRewardsWrapper.markRewarded("b1", 1);
				GSLRewardsWrapper.dispose("b1", 2);
				GSLRewardsWrapper.getAllAnswered(r => rewards = r);
				StandIn.Frames(1);
				Assert.Equal(new[] { true }, rewards.questions.Select(q => q.rewarded));

				int answer = -1;
				// setFavorite answers 1 a frame later; isFavorite and getFavorites see the change
				// when given a null callback, and deleteFavorite takes effect without waiting a
				// frame.
				GSLRewardsWrapper.setFavorite("b2", r => answer = r);
				StandIn.Frames(1);
				Assert.Equal(1, answer);
				Assert.True(GSLRewardsWrapper.isFavorite("b2", null));
				Assert.Equal(new ArrayList { "b2" }, GSLRewardsWrapper.getFavorites(null));
				GSLRewardsWrapper.deleteFavorite("b2", r => answer = r);
				Assert.False(GSLRewardsWrapper.isFavorite("b2", null));
			}
		}

		[Fact]
		public void ALocalizationTableServesTheLanguageSetAndTellsTheSDK()
		{
			// Tables named <table>-<language>.strings under StreamingAssets/GSLLocalization: Menu
			// in English and Spanish, Title in Spanish only.
			string assets = Directory.CreateTempSubdirectory("photonlink").FullName, tables = Path.Combine(assets, "StreamingAssets", "GSLLocalization");
			Directory.CreateDirectory(tables);
			File.WriteAllText(Path.Combine(tables, "Menu-en.strings"), "/* the menu */\n\"play\" = \"Play\";\n\"quit\" = \"Quit\";\n");
			File.WriteAllText(Path.Combine(tables, "Menu-es.strings"), "\"play\" = \"Jugar\";\n");
			File.WriteAllText(Path.Combine(tables, "Title-es.strings"), "\"start\" = \"Empezar\";\n");
			using (Harness h = new Harness(new string[0], null, assets))
			{
				LanguageListener listener = new LanguageListener();
				GSLLocalizationProvider menu = GSLLocalizationManager.GetLocalizationProvider("Menu", listener);
				// A key found in the current table wins over the default passed in.
				Assert.Equal(new[] { "Play", "Quit" }, new[] { menu.GetLocalizedValue("play"), menu.GetLocalizedValue("quit", "Exit") });

				// The upper-case code arrives as es, both in the listener's update and in the
				// logged call to the SDK.
				GSLLocalizationManager.SetLanguage("ES");
				Assert.Equal(new[] { "es:True" }, listener.updates);
				Assert.Contains("[GSL] setLanguageUnity(es)", h.Log);
				// The Spanish Menu table has no quit key, so the default Exit comes back, not the
				// English text.
				Assert.Equal(new[] { "Jugar", "Exit" }, new[] { menu.GetLocalizedValue("play"), menu.GetLocalizedValue("quit", "Exit") });
				Assert.Equal("Empezar", GSLLocalizationManager.GetLocalizationProvider("Title", listener).GetLocalizedValue("start"));
				// Sets the language back to en.
				GSLLocalizationManager.SetLanguage("en");
			}
		}

		[Fact]
		public void ConfigOverridesReachTheSDKBeforeAndAfterInitAndUrlSchemesComeFromTheShippedFile()
		{
			using (Harness h = Wrapper())
			{
				// Two overrides apply before init; the two flagged setPostInit apply only after
				// it.
				GSLInitWrapper.GSLGlobalConfiguration.overrides = new[]
				{
					new GSLBaseConfig.NativeParameterOverride { nativeClassName = "GSLStorage", variableName = "retries", paramType = GSLBaseConfig.ParamType.UINT, uintParam = 3 },
					new GSLBaseConfig.NativeParameterOverride { nativeClassName = "GSLStorage", variableName = "timeout", paramType = GSLBaseConfig.ParamType.DOUBLE, doubleParam = 2.5 },
					new GSLBaseConfig.NativeParameterOverride { nativeClassName = "GSLSession", variableName = "hosts", paramType = GSLBaseConfig.ParamType.DICTIONARY, setPostInit = true },
					new GSLBaseConfig.NativeParameterOverride { nativeClassName = "GSLSession", variableName = "realm", paramType = GSLBaseConfig.ParamType.STRING, stringParam = "school", setPostInit = true }
				};
				// Applies only the pre-init overrides, each through the setter for its type.
				GSLInitWrapper.GSLGlobalConfiguration.ApplyConfiguration(false);
				Assert.Contains("[GSL] setGSLUnsignedIntValue(GSLStorage, retries, 3)\n[GSL] setGSLDoubleValue(GSLStorage, timeout, 2.5)\n", h.Log);
				Assert.DoesNotContain("setGSLStringValue", h.Log);

				new GameObject("Status").AddComponent<Receiver>();
				GSLInitWrapper.Init("Status", "OnData");
				StandIn.Frames(1);
				// After Init the post-init overrides follow; the DICTIONARY one has no value and
				// goes through the string setter with an empty value.
				Assert.Contains("[GSL] setGSLStringValue(GSLSession, hosts, )\n[GSL] setGSLStringValue(GSLSession, realm, school)", h.Log);
				// The serialized configuration is an array of Name/Value objects, and
				// entitlementsDisabled is false.
				Dictionary<string, object> entitlements = JsonReader.Deserialize<Dictionary<string, object>[]>(GSLInitWrapper.GSLGlobalConfiguration.SerializeToJSON()).Single(f => (string) f["Name"] == "entitlementsDisabled");
				Assert.Equal(false, entitlements["Value"]);
				GSLDebug.LogError("no hosts given", GameObject.Find("GSLWrapper"));
				// GSLDebug.LogError puts Error before the message.
				Assert.Contains("Error: no hosts given", h.Log);

				// The shipped scheme file lists two schemes; one is looked up by an app's name,
				// and the other is this game's own.
				Assert.Equal(new[] { "photonlink://", "planetplanners://" }, GSLURLScheme.GetAllURLSchemes().Cast<string>().OrderBy(u => u));
				Assert.Equal(new[] { "planetplanners://", "photonlink://" }, new[] { GSLURLScheme.GetURLScheme("Planet Planners"), GSLURLScheme.GetMyURLScheme() });
			}
		}

		[Fact]
		public void AConfigBundleIsValidOnlyWithItsSignature()
		{
			string assets = Directory.CreateTempSubdirectory("photonlink").FullName, keyFolder = Path.Combine(assets, "StreamingAssets", "GSLConfig");
			Directory.CreateDirectory(keyFolder);
			using (RSA key = RSA.Create())
			using (Harness h = new Harness(new string[0], null, assets))
			{
				// The public key, as XML, is written where the config check reads it.
				File.WriteAllText(Path.Combine(keyFolder, "public.xml"), key.ToXmlString(false));
				GSLGlobalConfig config = (GSLGlobalConfig) ScriptableObject.CreateInstance(typeof(GSLGlobalConfig));
				config.nameOfAssetBundle = GSLInitWrapper.globalAssetBundleName;
				// With no bundle file in the data folder, the config still counts as valid.
				Assert.True(config.IsConfigValid());

				string bundle = Path.Combine(h.DataFolder, "GSLConfig", "AssetBundles", GSLInitWrapper.globalAssetBundleName);
				Directory.CreateDirectory(Path.GetDirectoryName(bundle));
				byte[] contents = Encoding.UTF8.GetBytes("global config");
				File.WriteAllBytes(bundle, contents);
				// The signature file beside the bundle holds an RSA PKCS#1 signature over the
				// bundle's SHA-256 hash.
				File.WriteAllBytes(bundle + ".sha256", key.SignData(contents, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
				Assert.True(config.IsConfigValid());
				// Changed bytes fail the check, and so do the original bytes once the signature
				// file is removed.
				File.WriteAllBytes(bundle, Encoding.UTF8.GetBytes("global config, changed"));
				Assert.False(config.IsConfigValid());
				File.WriteAllBytes(bundle, contents);
				File.Delete(bundle + ".sha256");
				Assert.False(config.IsConfigValid());
			}
		}

		[Fact]
		public void ThePPEGiOSBridgeSeesOnlyTheAppsTheHostListsAsInstalled()
		{
			using (Harness h = new Harness(new string[0]))
			{
				PPEGManager ppeg = PPEGManager.Instance;
				// On the iOS bridge an app counts as installed only when UNITY_INSTALLED_APPS
				// names it; with the variable unset, the check and the launch both fail.
				ppeg.Initialize(PPEGBridgeType.iOS);
				Assert.False(ppeg.IsAppInstalled("planetplanners://"));
				Assert.False(ppeg.LaunchPlanetPlanners());
				Environment.SetEnvironmentVariable("UNITY_INSTALLED_APPS", "planetplanners");
				try
				{
					Assert.True(ppeg.IsAppInstalled("planetplanners://"));
					Assert.True(ppeg.LaunchPlanetPlanners());
					// photonlink is not listed, so the embedded launch fails.
					Assert.False(ppeg.LaunchEmbeddedGame("photonlink://"));
					Assert.Contains("[GSL] launching planetplanners://\n", h.Log);
				}
				finally
				{
					// The variable is process-wide, so it is cleared even when an assertion fails.
					Environment.SetEnvironmentVariable("UNITY_INSTALLED_APPS", null);
				}
			}
		}
	}
}

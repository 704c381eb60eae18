/*
 * Calls the framework's storage helpers, version and settings singletons, random helper, profiling
 * overlay and embedded-game bridge manager directly, with no game scene loaded. The storage test
 * writes into the harness data folder and checks that each saved value round-trips. It then checks
 * that missing files give null or an empty string and log a failure. The bridge test checks that
 * the manager throws until it is initialised with a bridge type that provides a bridge.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using JsonFx.Json;
using PlanetPlannersEmbeddedGameBridge;
using StemFramework;
using StemFramework.Utils;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	// 005 storage tools and the 004 Planet Planners bridge, called as a caller would, in an empty scene
	public class LibraryTests
	{
		/// <summary>
		/// Serializable so the binary save path can write it; the two extra fields on top of the
		/// base progress data show that subclass fields survive a round trip.
		/// </summary>
		[Serializable]
		public class Progress : PlayerProgressData
		{
			public int level;
			public float[] stars;
		}

		[Fact]
		public void SaveLoadHelperAndPlayerProgressSaveLoadAndRemoveBinaryAndJson()
		{
			using (Harness h = new Harness(new string[0]))
			{
				Progress p = new Progress { playerID = "7", level = 3, stars = new[] { 1f, 0.5f } };
				string dir = h.DataFolder + "/PlayerData";

				// The file is saved with no folder given, yet it is read back from PlayerData
				// under the data folder, which is where the JSON helper puts files by default.
				SaveLoadHelper.SaveAsJSON("p.json", p);
				Assert.Equal(3, JsonReader.Deserialize<Progress>(SaveLoadHelper.LoadAsJSON("p.json", dir)).level);

				PlayerProgress.Save(p, "slot");
				Progress back = PlayerProgress.Load<Progress>("slot");
				Assert.Equal(new object[] { "7", 3, 0.5f }, new object[] { back.playerID, back.level, back.stars[1] });

				SaveLoadHelper.Save("b", h.DataFolder + "/other", p);
				Assert.Equal(3, ((Progress) SaveLoadHelper.Load("b", h.DataFolder + "/other")).level);
				Assert.DoesNotContain("failed", h.Log);

				// PlayerProgress stored the slot as slot.ppd in that same PlayerData folder.
				SaveLoadHelper.RemoveFile(dir + "/slot.ppd");
				Assert.False(File.Exists(dir + "/slot.ppd"));
				Assert.Null(PlayerProgress.Load<Progress>("slot"));
				Assert.Equal("", SaveLoadHelper.LoadAsJSON("none.json", dir));
				Assert.Contains("Loading failed! Exception: System.IO.FileNotFoundException", h.Log);
			}
		}

		[Fact]
		public void VersionSettingsRandomAndTheProfileOverlay()
		{
			using (Harness h = new Harness(new string[0]))
			{
				Assert.Equal("1.0.4.0", VersionNumber.Instance.versionNumber);
				Assert.False(GSLSettings.Instance.enableGSL);
				for (int i = 0; i < 100; i++)
				{
					// A max of 3 yields only 0 to 2, checked over 100 draws.
					Assert.InRange(StemFramework.Utils.Random.PsuedoRandom(3), 0, 2);
				}
				Assert.Equal(0, StemFramework.Utils.Random.PsuedoRandom(0));
				Assert.Contains("Random was fed 0 as a max.", h.Log);

				MeshFilter cube = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<MeshFilter>();
				Material shared = new Material();
				cube.GetComponent<MeshRenderer>().sharedMaterial = shared;
				// 3000 indices make 1000 triangles, shown as Poly: 1k; 1500 vertices show as Vert:
				// 1.5k; the single renderer gives Draw Call: 1.
				cube.mesh.triangles = new int[3000];
				cube.mesh.vertexCount = 1500;
				Assert.NotNull(ProfileDebug.Instance);
				h.Seconds(1);
				string screen = StandIn.Screenshot();
				Assert.InRange(float.Parse(Regex.Match(screen, "Frame Rate: (.*) fps").Groups[1].Value), 59.9f, 60.1f);
				foreach (string label in new[] { "Draw Call: 1", "Poly: 1k", "Vert: 1.5k" })
				{
					Assert.Contains("label \"" + label + "\"", screen);
				}
				// measuring leaves the renderer on its shared material
				Assert.Same(shared, cube.GetComponent<MeshRenderer>().sharedMaterial);
			}
		}

		[Fact]
		public void PPEGManagerAnswersThroughTheBridgeItWasInitializedWith()
		{
			PhotonLink.Player.Scenes.Reset();
			PPEGManager ppeg = PPEGManager.Instance;
			Assert.Equal(PPEGManager.PP_SHARED_DATA_KEY, ppeg.GetEGSharedDataKey(PPEGManager.PP_BUNDLE_ID));
			// Any bundle id other than the manager's own gets _PPEGSharedData appended.
			Assert.Equal("com.x_PPEGSharedData", ppeg.GetEGSharedDataKey("com.x"));

			// no bridge before Initialize, nor after it with a type that has none
			ppeg.Initialize(PPEGBridgeType.FLASH_EMBEDDED_GAME);
			foreach (Func<bool> call in new Func<bool>[] { ppeg.LaunchPlanetPlanners, () => ppeg.LaunchEmbeddedGame("x"), () => ppeg.IsAppInstalled("planetplanners://") })
			{
				Assert.Equal("The PPEG Bridge is NULL. Please initialize PPEGManager using Initialize().", Assert.Throws<NullReferenceException>(() => call()).Message);
			}

			ppeg.Initialize(PPEGBridgeType.iOS);
			// After switching to the Android bridge, each call returns false rather than throwing.
			ppeg.Initialize(PPEGBridgeType.Android);
			Assert.False(ppeg.LaunchPlanetPlanners());
			Assert.False(ppeg.LaunchEmbeddedGame("embeddedgame://"));
			Assert.False(ppeg.IsAppInstalled("planetplanners://"));
		}
	}
}

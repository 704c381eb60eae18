/*
 * Checks what the game saves and restores: level completion and unlocks across a restart, the
 * end-of-pack beacon sequence, and the achievement and token data kept in shared-data files. It
 * also checks the developer console commands that change progress. Restart gives a new harness
 * over the same data folder, so whatever the first run wrote is read back by the second. Solve
 * wraps one level's final drag together with the waits for the complete panel and for the return
 * to level selection.
 */
using System.IO;
using PhotonLink.States;
using PlanetPlannersEmbeddedGameBridge.EmbeddedGame;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	public class ProgressTests
	{
		/// <summary>
		/// Name of the game's own shared-data file in the data folder: a bundle id followed by the
		/// suffix the bridge manager appends.
		/// </summary>
		const string SharedData = "com.nortatra.photonlink_PPEGSharedData";

		static void Solve(Harness game, string drag)
		{
			game.Run(drag);
			// Seven seconds covers the beam, the celebration and the complete panel coming in,
			// after which Done can be clicked.
			game.Seconds(7);
			game.Click("Done");
			game.Seconds(3);
		}

		[Fact]
		public void CompletingALevelUnlocksTheNextOneAcrossARestart()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				Solve(game, "drag 128 528 608 432");

				using (Harness again = game.Restart())
				{
					again.EnterPack(0);
					string screen = StandIn.Screenshot();
					Assert.Contains("completeLevel text \"1\"", screen);
					Assert.Contains("unlockedLevel text \"2\"", screen);
					Assert.Contains("levelMarker(Clone) material powerFullCharge", screen);
				}
			}
		}

		[Fact]
		public void FinishingAPackPlaysTheBeaconOnTheWayBackToThePackView()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				Solve(game, "drag 128 528 608 432");
				// Tapping marker 1 opens the next level; the drag before Solve places its first
				// modifier and Solve places the second.
				game.Tap("levelMarker", 1);
				game.Seconds(4);
				game.Run("drag 128 432 608 432");
				Solve(game, "drag 128 336 704 432");
				game.Tap("levelMarker", 1);
				game.Seconds(4);
				game.Run("drag 128 336 512 336");
				game.Seconds(7);
				game.Click("Done");
				game.Seconds(1);

				// Done on the last of the pack's three levels plays the beacon before the pack
				// view returns.
				Assert.True(BeamBot.Instance.beamBotAnimation.IsPlaying("beaconActivate"));
				Assert.True(Object.FindObjectOfType<UI.GamePackUI>().beaconAnimation.IsPlaying("beaconFast"));
				game.Seconds(4);
				Assert.DoesNotContain("levelPlanet", StandIn.Screenshot());
				Assert.NotNull(game.Control("3/3 levels"));
				Assert.Contains("beaconFull", StandIn.Screenshot());
			}
		}

		[Fact]
		public void AchievementsAndPlanetPlannersTokensLiveInTheSharedDataFiles()
		{
			using (Harness game = Harness.Game())
			{
				string file = Path.Combine(game.DataFolder, SharedData);
				EmbeddedGameSharedData saved = JsonFx.Json.JsonReader.Deserialize<EmbeddedGameSharedData>(File.ReadAllText(file));
				// A new game writes achievements 1 and 2 to the shared file.
				Assert.Equal(new[] { 1, 2 }, System.Array.ConvertAll(saved.achievements, a => a.id));
				Assert.Equal(0, GameManager.Instance.GetPPEGTokens());

				// Tokens are read from another app's shared-data file, which the test writes with
				// 7 tokens available.
				File.WriteAllText(Path.Combine(game.DataFolder, "com.veldarix.learning.games.planetplanners_PPEGSharedData"), "{\"availableResearchTokens\": 7}");
				Assert.Equal(7, GameManager.Instance.GetPPEGTokens());

				// The file is edited on disk before the restart, so the restarted game must load
				// the achievement state from it.
				saved.achievements[1].unlocked = true;
				File.WriteAllText(file, JsonFx.Json.JsonWriter.Serialize(saved));
				using (Harness again = game.Restart())
				{
					Assert.True(AchievementManager.Instance.GetAchievementData()[1].unlocked);

					again.Run("console resetachievements");
					// Reset writes the file back with no achievement unlocked, while clear deletes
					// the file.
					Assert.DoesNotContain("true", File.ReadAllText(file));
					again.Run("console clearachievements");
					Assert.False(File.Exists(file));
				}
			}
		}

		[Fact]
		public void ConsoleCommandsUnlockRelightShowPathsAndMoveBeamBot()
		{
			using (Harness game = Harness.Game())
			{
				game.Run("console beambotTraverse");
				// Before any level is completed, the traverse command is refused and a message is
				// logged.
				Assert.Contains("Beam bot is not in a valid state", game.Log);
				game.Run("console unlockalllevels");
				Assert.True(ProgressManager.Instance.progressData.GetProgressData(5).unlocked);
				game.Run("console resetalllevels");
				Assert.False(ProgressManager.Instance.progressData.GetProgressData(5).unlocked);

				game.EnterLevel(0, 0);
				game.Run("drag 128 528 608 432");
				game.Seconds(2);
				LevelGrid grid = GameManager.Instance.levelGrid.GetComponent<LevelGrid>();
				GridItems.LightExit exit = grid.GetTile(2, 0).GetComponent<GridTile>().GridItem.GetComponent<GridItems.LightExit>();
				Assert.True(exit.Activated);
				game.Run("console refresh");
				// Refresh clears the lit state at once; two seconds later the beam has lit the
				// exit again.
				Assert.False(exit.Activated);
				game.Seconds(2);
				Assert.True(exit.Activated);
				game.Run("console lightManager");
				Assert.NotNull(GameObject.Find("PATH STEP MARKER"));
				game.Seconds(5);
				game.Click("Done");
				game.Seconds(3);

				Vector3 before = BeamBot.Instance.transform.position;
				game.Run("console beambotTraverse");
				game.Seconds(2);
				Assert.NotEqual(before, BeamBot.Instance.transform.position);
				game.Run("down 300 300");
				Assert.NotNull(game.Control("touchMarker"));
				// Setting the touch marker to 0 stops it appearing on the next press.
				game.Run("up 300 300", "console touchmarker 0", "down 300 300");
				Assert.Null(game.Control("touchMarker"));
				game.Run("up 300 300", "console activateBeacon");
				Assert.True(BeamBot.Instance.beamBotAnimation.IsPlaying("beaconActivate"));

				game.Run("console unlockalllevels", "console resetgame");
				// Reset game saves progress with nothing completed and nothing unlocked, even
				// though every level was unlocked just before.
				Data.PhotonLinkProgressData saved = JsonFx.Json.JsonReader.Deserialize<Data.PhotonLinkProgressData>(
					File.ReadAllText(Path.Combine(game.DataFolder, "com.nortatra.photonlink_LightSmith")));
				Assert.False(saved.IsLevelCompleted(1));
				Assert.False(saved.GetProgressData(5).unlocked);
				Assert.DoesNotContain(AchievementManager.Instance.GetAchievementData(), a => a.unlocked);
			}
		}
	}
}

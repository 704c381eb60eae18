/*
 * Plays the first levels using dragged modifiers, taps and the HUD buttons. It checks which grid
 * tiles hold what, whether exits, cores, gates and splitters are activated, and the counts shown
 * on the shelf. The drags put tile (2,1) at 512, 432, tile (1,1) at 512, 336, tile (0,2) at 608,
 * 240 and tile (2,0) at 416, 432, so tiles are 96 pixels apart. The point 128, 528 is the shelf
 * spot the prism is dragged from. GameOn builds a game over a copied asset folder, so a test can
 * rewrite a level file without touching the real assets.
 */
using System.IO;
using System.Linq;
using PhotonLink.GridItems;
using PhotonLink.Player;
using PhotonLink.States;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	public class PlayTests
	{
		static LevelGrid Grid { get { return GameManager.Instance.levelGrid.GetComponent<LevelGrid>(); } }

		static GameObject Item(int row, int col) { return Grid.GetTile(row, col).GetComponent<GridTile>().GridItem; }

		/// <summary>
		/// Prefix of the shelf's mirror counter in the screen text; the quoted count follows it.
		/// </summary>
		const string MirrorCount = "mirrorNumber/text text ";

		[Fact]
		public void ModifiersDragOntoFreeTilesMoveAndComeBackToTheShelf()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				LightRay sourceRay = Item(0, 2).GetComponentInChildren<LightRay>();
				// With nothing placed yet, the source's beam shows its incorrect sparks.
				Assert.True(sourceRay.transform.Find("photon(Clone)/IncorrectSparks").gameObject.activeSelf);

				game.Run("drag 128 528 512 432");
				Assert.NotNull(Item(2, 1).GetComponent<ReflectivePrism>());
				Assert.Contains(MirrorCount + "\"0\"", StandIn.Screenshot());

				game.Run("drag 512 432 512 336");
				Assert.True(Grid.GetTile(2, 1).GetComponent<GridTile>().Vacant);
				Assert.NotNull(Item(1, 1).GetComponent<ReflectivePrism>());

				// Dropped far off the grid, the prism returns to the shelf, its tile empties and
				// the counter goes back to 1.
				game.Run("drag 512 336 900 700");
				game.Seconds(1);
				Assert.True(Grid.GetTile(1, 1).GetComponent<GridTile>().Vacant);
				Assert.Empty(Object.FindObjectsOfType<ReflectivePrism>());
				Assert.Contains(MirrorCount + "\"1\"", StandIn.Screenshot());

				// Tile (2,0) already holds the exit, so this drop is refused and the prism goes
				// back to the shelf as well.
				game.Run("drag 128 528 416 432");
				game.Seconds(1);
				Assert.NotNull(Item(2, 0).GetComponent<LightExit>());
				Assert.Empty(Object.FindObjectsOfType<ReflectivePrism>());
				Assert.Contains(MirrorCount + "\"1\"", StandIn.Screenshot());
			}
		}

		[Fact]
		public void ResetClearsTheBoardAndTheLevelsButtonLeavesTheLevel()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				game.Run("drag 128 528 512 432");
				Assert.False(Grid.GetTile(2, 1).GetComponent<GridTile>().Vacant);

				game.Click("Reset");
				game.Seconds(1);
				Assert.True(Grid.GetTile(2, 1).GetComponent<GridTile>().Vacant);
				Assert.Contains(MirrorCount + "\"1\"", StandIn.Screenshot());

				game.Click("Levels");
				game.Seconds(2);
				Assert.IsType<LevelSelectState>(GameManager.Instance.GetCurrentState());
			}
		}

		[Fact]
		public void TappingAPlacedPrismTurnsItAndTheBeamsSplitOpenTheGateAndLightTheExit()
		{
			using (Harness game = Harness.Game())
			{
				game.Run("console unlockalllevels");
				game.EnterLevel(1, 1);
				game.Run("drag 128 528 608 240");
				ReflectivePrism prism = Item(0, 2).GetComponent<ReflectivePrism>();
				// A newly placed prism starts at Rot180, and a tap turns it one step to Rot270.
				Assert.Equal(GridItemOrientation.Rot180, prism.Orientation);
				game.Seconds(3);
				Assert.False(Item(2, 4).GetComponent<LightExit>().Activated);

				game.Run("click 608 240");
				Assert.Equal(GridItemOrientation.Rot270, prism.Orientation);
				game.Seconds(3);
				Assert.True(Item(2, 2).GetComponent<BeamSplitterPrism>().Activated);
				Assert.True(Item(2, 0).GetComponent<LightSwitch>().Activated);
				Assert.True(Item(2, 4).GetComponent<LightExit>().Activated);
			}
		}

		[Fact]
		public void SolvingALevelShowsTheCompletePanelWhoseDoneOpensTheNextLevel()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				game.Run("drag 128 528 608 432");
				game.Seconds(2);
				Assert.True(Item(2, 0).GetComponent<LightExit>().Activated);
				Assert.True(BeamBot.Instance.IsInState(typeof(BeamBotStates.BeamBotCelebrationState)));
				game.Seconds(5);

				game.Click("Done");
				game.Seconds(3);
				Assert.IsType<LevelSelectState>(GameManager.Instance.GetCurrentState());
				// Done leads back to level selection with index 2, and the second level is centred
				// at x 512.
				Assert.Equal(2, GameManager.Instance.CurrentLevelIndex);
				Assert.Equal(512, game.At("unlockedLevel text \"2\"").x);
			}
		}

		[Fact]
		public void ALevelFileEndingInANewlineLoadsItsGrid()
		{
			// Appending a trailing newline checks that the loader still builds the grid when the
			// file ends with an empty line.
			using (Harness game = GameOn(data => File.AppendAllText(Path.Combine(data, "Levels/1.txt"), "\n")))
			{
				game.EnterLevel(0, 0);
				Assert.IsType<GameRunningState>(GameManager.Instance.GetCurrentState());
				Assert.Equal(3, Grid.RowCount);
				Assert.NotNull(Item(2, 0).GetComponent<LightExit>());
			}
		}

		[Fact]
		public void ALevelWithMoreBeamsThanThePoolHoldsLightsThemAll()
		{
			// Builds four identical rows that go beneath the first row of the level file written
			// below.
			string sources = string.Join("\n", Enumerable.Repeat("101,101,101,101,101", 4));
			using (Harness game = GameOn(data => File.WriteAllText(Path.Combine(data, "Levels/1.txt"), "1,-1,-1,-1,-1\n" + sources)))
			{
				game.EnterLevel(0, 0);
				Assert.IsType<GameRunningState>(GameManager.Instance.GetCurrentState());
				// The last tile, row 3 column 4, still gets a lit photon.
				Assert.Contains("tile34/lightSource(Clone)/lightRay(Clone)/photon(Clone) material photonWhite", StandIn.Screenshot());
			}
		}

		[Fact]
		public void TheLightManagersPathsFollowTheBeamsThroughAPlacedSplitterAndFilter()
		{
			using (Harness game = Harness.Game())
			{
				game.Run("console unlockalllevels");
				game.EnterLevel(0, 1);
				// Runs two drags in order, from two different shelf spots.
				game.Run("drag 128 432 608 432", "drag 128 336 704 432");
				game.Seconds(2);
				Assert.True(Item(2, 4).GetComponent<LightCore>().Activated);
				game.Run("console lightManager");
				Assert.True(PathStepAt(2, 0) && PathStepAt(2, 3) && PathStepAt(2, 4));
			}
		}

		[Fact]
		public void TheLightManagersPathPassesAFilterOfTheLightsOwnColour()
		{
			using (Harness game = GameOn(data => File.WriteAllText(Path.Combine(data, "Levels/1.txt"), "1,201,-1\n-1,501,-1\n-1,501,-1\n-1,100,-1")))
			{
				game.EnterLevel(0, 0);
				game.Seconds(2);
				Assert.True(Item(3, 1).GetComponent<LightCore>().Activated);
				game.Run("console lightManager");
				Assert.True(PathStepAt(3, 1));
			}
		}

		static bool PathStepAt(int row, int col)
		{
			// Position equality is exact, so a marker only counts when it sits right at the tile's
			// position.
			return Object.FindObjectsOfType<GameObject>().Any(o => o.name == "PATH STEP MARKER" && o.transform.position == Grid.GetTilePosition(row, col));
		}

		// the game on a copy of Assets whose Resources/Data the test changes first (a level made only for the test)
		internal static Harness GameOn(System.Action<string> change)
		{
			// Each call copies the assets into a new temporary folder, so one test's changes never
			// reach another test.
			string assets = Harness.CopyOfAssets(Directory.CreateTempSubdirectory("photonlink").FullName);
			// The change runs before the harness starts, so the game reads the altered data when
			// it loads.
			change(Path.Combine(assets, "Resources/Data"));
			return new Harness(Scenes.Game, null, assets);
		}

		[Fact]
		public void TheCompletePanelsReplayClearsTheBoardToPlayTheLevelAgain()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				game.Run("drag 128 528 608 432");
				game.Seconds(7);

				game.Click("Replay");
				game.Seconds(2);
				Assert.Null(game.Control("Done"));
				Assert.IsType<GameRunningState>(GameManager.Instance.GetCurrentState());
				Assert.Empty(Object.FindObjectsOfType<ReflectivePrism>());
				Assert.False(Item(2, 0).GetComponent<LightExit>().Activated);
				Assert.Contains(MirrorCount + "\"1\"", StandIn.Screenshot());
			}
		}
	}
}

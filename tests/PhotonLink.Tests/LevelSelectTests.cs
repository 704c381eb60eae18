/*
 * Drives the running game through its pack and level selection screens with scripted clicks,
 * drags, taps and key presses. After each input it checks the scene, the text of the drawn
 * controls and the current game state. Each test builds a fresh game inside a using block, so the
 * harness is disposed when the test ends. Seconds is called after every input so that transitions
 * finish before anything is asserted. Positions are on a 1024-wide screen, where x 512 is the
 * centre that a selected pack or level scrolls to.
 */
using PhotonLink.GridItems;
using PhotonLink.States;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	public class LevelSelectTests
	{
		/// <summary>
		/// Reads the level grid component fresh on each use, so it follows whichever grid the
		/// manager holds after a level loads.
		/// </summary>
		static LevelGrid Grid { get { return GameManager.Instance.levelGrid.GetComponent<LevelGrid>(); } }

		[Fact]
		public void PackViewTurnsOnADragOpensOnlyUnlockedPacksAndGoesBackToTheTitle()
		{
			using (Harness game = Harness.Game())
			{
				game.Seconds(1);
				game.Click("Play");
				game.Seconds(1.5f);
				Assert.NotNull(game.Control("0/3 levels"));
				// This is an exact float comparison, so the pack must have fully settled on the
				// centre; the wait above has to cover the whole scroll.
				Assert.True(game.At("Pack Cluster 0/packStarDawn").x == 512);

				game.Run("drag 700 300 200 300");
				game.Seconds(1.5f);
				Assert.True(game.At("Pack Cluster 1/packStarDusk").x == 512);
				Assert.NotNull(game.Control("Dusk"));

				game.Tap("Pack Cluster 1/packStarDusk");
				game.Seconds(1.5f);
				// The second pack is still locked in a new game, so tapping it opens no level
				// planet.
				Assert.DoesNotContain("levelPlanet", StandIn.Screenshot());

				game.Run("drag 200 300 700 300");
				game.Seconds(1.5f);
				game.Tap("Pack Cluster 0/packStarDawn");
				game.Seconds(1.5f);
				Assert.Contains("levelPlanet(Clone)/unlockedLevel text \"1\"", StandIn.Screenshot());

				game.Run("key escape");
				game.Seconds(1.5f);
				Assert.DoesNotContain("levelPlanet", StandIn.Screenshot());
				game.Click("backArrow");
				game.Seconds(1.5f);
				Assert.IsType<GameTitleState>(GameManager.Instance.GetCurrentState());
			}
		}

		[Fact]
		public void LevelViewPansShowsLocksAndLoadsOnlyUnlockedLevels()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterPack(0);
				Assert.Contains("lockedLevel text \"2\"", StandIn.Screenshot());
				Assert.Contains("levelMarker(Clone) material powerLocked", StandIn.Screenshot());

				game.Run("drag 900 300 100 300");
				Assert.Equal(512, game.At("lockedLevel text \"3\"").x);
				// A click at the screen centre hits locked level 3, which was just panned there;
				// four seconds later the game is still in level selection.
				game.Run("click 512 384");
				game.Seconds(4);
				Assert.IsType<LevelSelectState>(GameManager.Instance.GetCurrentState());

				game.Run("drag 100 300 900 300");
				game.Tap("levelMarker", 0);
				game.Seconds(4);
				Assert.IsType<GameRunningState>(GameManager.Instance.GetCurrentState());
				// Tapping marker 0 gives CurrentLevelIndex 1, and EnterLevel(0, 1) in the next
				// test gives 2, so the index counts from one.
				Assert.Equal(1, GameManager.Instance.CurrentLevelIndex);
			}
		}

		[Fact]
		public void LevelLoadPlacesTheGridItemsTheHudAndTheFirstBeam()
		{
			using (Harness game = Harness.Game())
			{
				// Every level is unlocked first, since the second level of the first pack starts
				// locked.
				game.Run("console unlockalllevels");
				game.EnterLevel(0, 1);

				Assert.IsType<GameRunningState>(GameManager.Instance.GetCurrentState());
				Assert.Equal(2, GameManager.Instance.CurrentLevelIndex);
				Assert.Equal(3, Grid.RowCount);
				Assert.Equal(5, Grid.ColCount);
				Assert.NotNull(Grid.GetTile(0, 0).GetComponent<GridTile>().GridItem.GetComponent<LightSource>());
				Assert.True(Grid.GetTile(0, 2).GetComponent<GridTile>().GridItem.GetComponent<ReflectivePrism>().Static);
				Assert.NotNull(Grid.GetTile(2, 0).GetComponent<GridTile>().GridItem.GetComponent<LightExit>());
				Assert.NotNull(Grid.GetTile(2, 4).GetComponent<GridTile>().GridItem.GetComponent<LightCore>());
				Assert.True(Grid.GetTile(1, 1).GetComponent<GridTile>().Vacant);

				Assert.NotNull(game.Control("Two Ways"));
				Assert.NotNull(game.Control("Levels"));
				Assert.NotNull(game.Control("Reset"));
				Assert.Contains("splitterNumber/text text \"1\"", StandIn.Screenshot());
				Assert.True(Grid.GetTile(0, 2).GetComponent<GridTile>().GridItem.GetComponent<ReflectivePrism>().Activated);
			}
		}

		[Fact]
		public void AShortQuickFlickTurnsThePacksToTheNextPack()
		{
			using (Harness game = Harness.Game())
			{
				game.Seconds(1);
				game.Click("Play");
				game.Seconds(1.5f);
				// This drag covers only 150 pixels, far shorter than the 500-pixel drag of the
				// first test, yet it still moves one pack over.
				game.Run("drag 600 300 450 300");
				game.Seconds(1.5f);
				Assert.True(game.At("Pack Cluster 1/packStarDusk").x == 512);
			}
		}
	}
}

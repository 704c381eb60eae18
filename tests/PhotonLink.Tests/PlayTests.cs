using PhotonLink.GridItems;
using PhotonLink.States;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	public class PlayTests
	{
		static LevelGrid Grid { get { return GameManager.Instance.levelGrid.GetComponent<LevelGrid>(); } }

		static GameObject Item(int row, int col) { return Grid.GetTile(row, col).GetComponent<GridTile>().GridItem; }

		const string MirrorCount = "mirrorNumber/text text ";

		[Fact]
		public void ModifiersDragOntoFreeTilesMoveAndComeBackToTheShelf()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				LightRay sourceRay = Item(0, 2).GetComponentInChildren<LightRay>();
				Assert.True(sourceRay.transform.Find("photon(Clone)/IncorrectSparks").gameObject.activeSelf);

				game.Run("drag 128 528 512 432");
				Assert.NotNull(Item(2, 1).GetComponent<ReflectivePrism>());
				Assert.Contains(MirrorCount + "\"0\"", StandIn.Screenshot());

				game.Run("drag 512 432 512 336");
				Assert.True(Grid.GetTile(2, 1).GetComponent<GridTile>().Vacant);
				Assert.NotNull(Item(1, 1).GetComponent<ReflectivePrism>());

				game.Run("drag 512 336 900 700");
				game.Seconds(1);
				Assert.True(Grid.GetTile(1, 1).GetComponent<GridTile>().Vacant);
				Assert.Empty(Object.FindObjectsOfType<ReflectivePrism>());
				Assert.Contains(MirrorCount + "\"1\"", StandIn.Screenshot());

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
				Assert.Equal(2, GameManager.Instance.CurrentLevelIndex);
				Assert.Equal(512, game.At("unlockedLevel text \"2\"").x);
			}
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

/*
 * Plays levels that need a light filter or shifter and opens each modifier's settings panel by
 * tapping it. It sets the modifier through the panel's slider or toggle and the Go button. It then
 * checks both the modifier's setting and the colour of the beam leaving it. Each modifier is first
 * dragged to a tile off the beam and set there, then dragged onto the beam; this keeps the default
 * setting from solving the level before the panel is tested. The helpers find panel controls by
 * taking the last drawn control of a given style.
 */
using System.Linq;
using PhotonLink.GridItems;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	public class ModifierPanelTests
	{
		static T Item<T>(int row, int col) { return GameManager.Instance.levelGrid.GetComponent<LevelGrid>().GetTile(row, col).GetComponent<GridTile>().GridItem.GetComponent<T>(); }

		/// <summary>
		/// Takes the first LightRay under the modifier, which is the beam it sends on after
		/// changing the light.
		/// </summary>
		static PhotonType BeamAfter(int row, int col) { return Item<LightModifier>(row, col).GetComponentInChildren<LightRay>().data.photonType; }

		static void Drag(Harness game, string from, string to)
		{
			Vector2 a = game.At(from), b = game.At(to);
			game.Run(string.Format("drag {0} {1} {2} {3}", a.x, a.y, b.x, b.y));
			game.Seconds(1);
		}

		// clicks the filter panel's slider in the colour's sixth of it, then Go
		static void PickColor(Harness game, PhotonType color)
		{
			// GUI rects measure y from the top, while the click command takes y from the bottom;
			// hence Screen.height minus the centre.
			Rect r = StandIn.DrawnControls.Last(d => d.style == "slider").rect;
			// Aims at the middle of the colour's sixth of the slider. For an enum value of 3, x is
			// r.x plus 2.5/6 of the width, so the values 1 to 6 cover the six bands.
			game.Run(string.Format("click {0:F0} {1:F0}", r.x + r.width * ((int) color - 0.5f) / 6f, Screen.height - r.center.y));
			game.Click("goButton");
			game.Seconds(2);
		}

		// drags the shifter panel's toggle from one half of its box to the other, then Go
		static void Toggle(Harness game, bool down)
		{
			Rect r = StandIn.DrawnControls.Last(d => d.style == "toggleBox").rect;
			// Picks points a quarter of the box height inside its top and bottom edges, flipped to
			// bottom-up y. On a 768-high screen, a box at y 100 with height 40 gives top 658 and
			// bottom 638.
			float top = Screen.height - r.y - r.height / 4f, bottom = Screen.height - r.yMax + r.height / 4f;
			game.Run(string.Format("drag {0:F0} {1:F0} {0:F0} {2:F0}", r.center.x, down ? top : bottom, down ? bottom : top));
			game.Seconds(0.5f);
			game.Click("goButton");
			game.Seconds(2);
		}

		[Fact]
		public void FilterPanelSetsTheFilterColourAndTheBeamAfterIt()
		{
			using (Harness game = Harness.Game())
			{
				game.Run("console unlockalllevels");
				game.Seconds(1);
				game.Click("Play");
				game.Seconds(1.5f);
				game.Tap("Pack Cluster 0/packStar");
				game.Seconds(1.5f);
				game.Run("drag 800 400 200 400");
				game.Seconds(1);
				game.Tap("levelMarker", 1);
				game.Seconds(4);
				// off the beam first: a new filter is red, which on the beam would solve the level at once
				Drag(game, "filterSpawner", "LevelGrid/tile10");

				game.Tap("tile10/lightFilter(Clone) material");
				Assert.NotNull(game.Control("No light"));
				PickColor(game, PhotonType.Green);
				// The panel closes once Go is pressed.
				Assert.Null(game.Control("goButton"));
				Assert.Equal(PhotonType.Green, Item<LightFilter>(1, 0).ColorType);

				Drag(game, "tile10/lightFilter(Clone) material", "LevelGrid/tile11");
				Assert.Equal(PhotonType.Green, BeamAfter(1, 1));
				Assert.False(Item<LightCore>(2, 1).Activated);

				game.Tap("tile11/lightFilter(Clone) material");
				Assert.NotNull(game.Control("wavelengthWhite"));
				PickColor(game, PhotonType.Red);
				Assert.Equal(PhotonType.Red, BeamAfter(1, 1));
				Assert.True(Item<LightCore>(2, 1).Activated);
			}
		}

		[Fact]
		public void ShifterPanelSetsTheShiftDirectionAndTheBeamAfterIt()
		{
			using (Harness game = Harness.Game())
			{
				game.Run("console unlockalllevels");
				game.EnterLevel(1, 0);
				// off the beam first: a new shifter shifts up, which on the beam would solve the level at once
				Drag(game, "shifterSpawner", "LevelGrid/tile20");

				game.Tap("tile20/lightShifter(Clone) material");
				Assert.NotNull(game.Control("No input"));
				Toggle(game, true);
				Assert.Equal(LightShiftDirection.Down, Item<LightShifter>(2, 0).ShiftDirection);

				Drag(game, "tile20/lightShifter(Clone) material", "LevelGrid/tile21");
				Assert.Equal(PhotonType.Orange, BeamAfter(2, 1));
				Assert.False(Item<LightCore>(3, 1).Activated);

				game.Tap("tile21/lightShifter(Clone) material");
				Assert.NotNull(game.Control("iconYellow"));
				Toggle(game, false);
				Assert.Equal(LightShiftDirection.Up, Item<LightShifter>(2, 1).ShiftDirection);
				Assert.Equal(PhotonType.Green, BeamAfter(2, 1));
				Assert.True(Item<LightCore>(3, 1).Activated);
			}
		}
	}
}

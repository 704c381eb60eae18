/*
 * Drives the level editor on a temporary copy of Assets: opening levels from the menu list,
 * placing items from the right-click palette, clicking, dragging, scrolling, resizing and saving.
 * Tile and Code find a cell by row and column, and Codes rebuilds the grid as level text, so the
 * grid can be compared with a saved file. The last test opens the saved level in a game scene.
 */
using System.IO;
using System.Linq;
using PhotonLink.Player;
using PhotonLinkLevelEditor;
using PhotonLinkLevelEditor.Data;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	public class EditorTests
	{
		/// <summary>
		/// Single throws unless exactly one TileData has this row and column.
		/// </summary>
		static TileData Tile(int row, int col) { return Object.FindObjectsOfType<TileData>().Single(t => t.row == row && t.col == col); }

		static int Code(int row, int col) { return Tile(row, col).artifactType; }

		// the editor's grid as a level text holds it (LevelGrid.CreateGrid reads the last line as row 0)
		static string Codes()
		{
			Vector2 size = LevelEditorManager.Instance.levelGrid.GetDimensions();
			// Rows run from the last down to 0, and each row lists columns 0 upward; a 2 by 2 grid
			// becomes "r1c0,r1c1\nr0c0,r0c1".
			return string.Join("\n", Enumerable.Range(0, (int) size.x).Reverse().Select(r => string.Join(",", Enumerable.Range(0, (int) size.y).Select(c => Code(r, c)))));
		}

		// a command at the screen point of a tile's centre
		static string At(string command, int row, int col)
		{
			// The main camera maps the tile's world position to screen pixels, and F0 rounds them
			// to whole numbers for the command.
			Vector3 s = Camera.main.WorldToScreenPoint(Tile(row, col).transform.position);
			return string.Format("{0} {1:F0} {2:F0}", command, s.x, s.y);
		}

		static void Place(Harness editor, string entry, int row, int col)
		{
			// A right click on the tile opens the palette, and a click on the entry places that
			// item.
			editor.Run(At("rclick", row, col));
			editor.Click(entry);
		}

		// the Edit button beside the level's name, the list scrolled until it is wholly on screen
		static void Edit(Harness editor, string level)
		{
			// With the pointer at (100, 400), up to 300 single scrolls bring the level's label
			// fully on screen.
			editor.Run("move 100 400");
			for (int i = 0; i < 300 && (editor.Control(level) == null || editor.Control(level).rect.yMax > Screen.height); i++)
			{
				editor.Run("scroll -1");
			}
			// The Edit button for this level is the one whose rect.y equals the label's.
			GUI.Drawn edit = StandIn.DrawnControls.Single(d => d.text == "Edit" && d.rect.y == editor.Control(level).rect.y);
			editor.Run(string.Format("click {0:F0} {1:F0}", edit.ClickPoint.x, edit.ClickPoint.y));
		}

		[Fact]
		public void NewLevelIsAnEmptyFiveByFiveAndEditLoadsTheListedLevel()
		{
			using (Harness editor = Harness.Editor("1,-100,801\n100,-1,300"))
			{
				editor.Click("New Level");
				// A new level has 5 rows of 5 cells, each -1, and no tile holds an artifact.
				Assert.Equal(string.Join("\n", Enumerable.Repeat("-1,-1,-1,-1,-1", 5)), Codes());
				Assert.DoesNotContain(Object.FindObjectsOfType<TileData>(), t => t.tileArtifact != null);

				editor.Click("Back to Menu");
				Edit(editor, "sample");
				Assert.Equal("sample", LevelEditorManager.Instance.levelGrid.levelName);
				// The last line of the sample text, "100,-1,300", is row 0, so (0,0) holds 100 and
				// (0,2) holds 300.
				Assert.Equal("1,-100,801\n100,-1,300", Codes());
				Assert.Equal("editorLightSource(Clone)", Tile(0, 0).tileArtifact.name);
				Assert.Equal("editorReflector(Clone)", Tile(0, 2).tileArtifact.name);
				Assert.Equal("editorLightExit(Clone)", Tile(1, 0).tileArtifact.name);
				// Code 801 is drawn as text reading wall and 1; -100 keeps its code but gets no
				// artifact.
				Assert.Equal("wall\n1", Tile(1, 2).tileArtifact.GetComponent<TextMesh>().text);
				Assert.Null(Tile(1, 1).tileArtifact);
			}
		}

		[Fact]
		public void PalettePlacesAClickCyclesADragMovesOrDeletesAndTheWheelMovesTheCamera()
		{
			using (Harness editor = Harness.Editor("-1"))
			{
				editor.Click("New Level");
				Place(editor, "Light Source", 0, 0);
				Assert.Equal(100, Code(0, 0));
				// The palette closes once an entry is chosen.
				Assert.Null(editor.Control("Artifact Selector"));

				// Two clicks step the code from 100 to 102 and turn the item to 180 degrees about
				// y.
				editor.Run(At("click", 0, 0), At("click", 0, 0));
				Assert.Equal(102, Code(0, 0));
				Assert.Equal(180f, Tile(0, 0).tileArtifact.transform.eulerAngles.y, 3);

				Vector3 to = Camera.main.WorldToScreenPoint(Tile(2, 3).transform.position);
				// A drag from (0,0) to (2,3) moves the item and empties its old cell.
				editor.Run(At("drag", 0, 0) + string.Format(" {0:F0} {1:F0}", to.x, to.y));
				Assert.Equal(-1, Code(0, 0));
				Assert.Equal(102, Code(2, 3));

				// Dropping it at (1020, 384) removes it, so every cell is -1 again.
				editor.Run(At("drag", 2, 3) + " 1020 384");
				Assert.Equal(string.Join("\n", Enumerable.Repeat("-1,-1,-1,-1,-1", 5)), Codes());
				Assert.DoesNotContain(Object.FindObjectsOfType<TileData>(), t => t.tileArtifact != null);

				float y = Camera.main.transform.position.y;
				// One wheel step down raises the camera by 3 units.
				editor.Run("scroll -1");
				Assert.Equal(y + 3f, Camera.main.transform.position.y, 3);
			}
		}

		[Fact]
		public void SaveWritesTheGameFormatAndEditLoadsWhatWasSavedAfterAResizeKeepingWhatFits()
		{
			using (Harness editor = Harness.Editor("-1"))
			{
				editor.Click("New Level");
				Place(editor, "Light Source", 0, 0);
				Place(editor, "Reflector", 1, 0);
				Place(editor, "Light Exit", 1, 1);
				Place(editor, "Light Core", 4, 4);
				string name = LevelEditorManager.Instance.levelGrid.levelName, placed = Codes();
				editor.Click("Save");
				editor.Click("Back to Menu");
				Edit(editor, name);
				Assert.Equal(placed, Codes());

				// Rows 2, Cols 2
				GUI.Drawn[] fields = StandIn.DrawnControls.Where(d => d.kind == "textfield").ToArray();
				// The first text field holds the rows and the second the columns; a backspace and
				// typing 2 turn each 5 into 2.
				editor.Run(string.Format("click {0:F0} {1:F0}", fields[0].ClickPoint.x, fields[0].ClickPoint.y), "key backspace", "type 2");
				editor.Run(string.Format("click {0:F0} {1:F0}", fields[1].ClickPoint.x, fields[1].ClickPoint.y), "key backspace", "type 2");
				// Only the cells that fit are kept: rows 0 and 1 with columns 0 and 1 give
				// "300,1\n100,-1", the Light Core at (4,4) is dropped, and 4 tiles remain.
				editor.Click("Change Grid Dimenisons");
				Assert.Equal("300,1\n100,-1", Codes());
				Assert.Equal(4, Object.FindObjectsOfType<TileData>().Length);

				// the tiles now lie under the buttons too, and a button's click leaves the tile under it be
				editor.Click("Save");
				// The save writes the same text as Codes to Resources/Data/Levels/<name>.txt under
				// the copied Assets.
				Assert.Equal("300,1\n100,-1", File.ReadAllText(Path.Combine(Application.dataPath, "Resources/Data/Levels", name + ".txt")));
				editor.Click("Back to Menu");
				Edit(editor, name);
				Assert.Equal("300,1\n100,-1", Codes());
			}
		}

		[Fact]
		public void EveryPaletteEntryPlacesItsItemWhoseClicksCycleItsVariantsBackToTheFirst()
		{
			// Each entry gives its label, the code it places and how many codes its clicks cycle
			// through; Light Source places 100, and 4 clicks show 4 codes before it ends at 100
			// again.
			var palette = new[] { ("Light Exit", 1, 1), ("Light Source", 100, 4), ("Light Core", 200, 7), ("Reflector", 300, 4), ("Splitter", 400, 4),
				("Filter", 501, 6), ("Shifter", 600, 2), ("Switch (White)", 701, 5), ("Switch (Red)", 711, 5), ("Switch (Orange)", 721, 5),
				("Switch (Yellow)", 731, 5), ("Switch (Green)", 741, 5), ("Switch (Blue)", 751, 5), ("Switch (Violet)", 761, 5), ("Light Wall", 800, 6) };
			using (Harness editor = Harness.Editor("-1"))
			{
				editor.Click("New Level");
				foreach (var (entry, code, variants) in palette)
				{
					Place(editor, entry, 2, 2);
					var seen = new System.Collections.Generic.HashSet<int> { Code(2, 2) };
					for (int i = 0; i < variants; i++)
					{
						// The cell must still hold an artifact before each click, so no variant
						// empties it.
						Assert.NotNull(Tile(2, 2).tileArtifact);
						editor.Run(At("click", 2, 2));
						seen.Add(Code(2, 2));
					}
					Assert.Equal(code, Code(2, 2));
					Assert.Equal(variants, seen.Count);
				}
				// No exception is logged for any entry.
				Assert.DoesNotContain("Exception", editor.Log);
			}
		}

		[Fact]
		public void ALevelSavedByTheEditorLoadsInTheGameWithTheSameItems()
		{
			using (Harness editor = Harness.Editor("-1"))
			{
				// Opens level 1 from the copied Assets.
				Edit(editor, "1");
				Place(editor, "Reflector", 1, 1);
				Place(editor, "Light Core", 1, 0);
				editor.Click("Save");
				// The source at (0,2), code 100, and the exit at (2,0), code 1, were already
				// there; row 1 gets the placed Light Core, 200, and Reflector, 300.
				Assert.Equal("1,-1,-1\n200,300,-1\n-1,-1,100", Codes());

				// Application.dataPath is the editor's copy of Assets, so the game loads the level
				// just saved.
				using (Harness game = new Harness(Scenes.Game, null, Application.dataPath))
				{
					game.EnterLevel(0, 0);
					PhotonLink.LevelGrid grid = GameManager.Instance.levelGrid.GetComponent<PhotonLink.LevelGrid>();
					System.Func<int, int, GameObject> item = (r, c) => grid.GetTile(r, c).GetComponent<GridTile>().GridItem;
					Assert.Equal(GridItems.GridItemOrientation.Rot0, item(1, 1).GetComponent<GridItems.ReflectivePrism>().Orientation);
					Assert.Equal(PhotonType.White, item(1, 0).GetComponent<GridItems.LightCore>().activationPhotonType);
					Assert.NotNull(item(2, 0).GetComponent<GridItems.LightExit>());
					Assert.NotNull(item(0, 2).GetComponent<GridItems.LightSource>());
					// Of the 9 cells, the 4 items leave 5 vacant.
					Assert.Equal(5, grid.GetGridItems().Count(t => t.GetComponent<GridTile>().Vacant));
				}
			}
		}
	}
}

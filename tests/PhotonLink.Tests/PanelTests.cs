/*
 * Builds the framework's UI panels by hand on new game objects and sets their layout rects and
 * labels. It then clicks their drawn controls to check paging, callbacks, enabled states,
 * transitions and the pixel rects produced by their percent layouts. Only a SoundManager is
 * loaded, since the panels' button clicks rely on it. The screen is 1024 by 768, so 50 percent of
 * the width is 512 pixels. Panels whose settings must all be in place before they start are
 * created inactive, configured, then activated.
 */
using System.Collections.Generic;
using StemFramework.ConstructGame;
using StemFramework.UI;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	// The 005 framework panels placed by a caller in a scene holding only the SoundManager (their buttons click)
	public class PanelTests
	{
		/// <summary>
		/// Free alignment on both axes means the percentages alone set the rect, with no anchoring
		/// to an edge.
		/// </summary>
		static PercentRect R(float x, float y, float w, float h)
		{
			return new PercentRect { xPercent = x, yPercent = y, wPercent = w, hPercent = h, horizontalAlignment = PercentRect.HorizontalAlignment.Free, verticalAlignment = PercentRect.VerticalAlignment.Free };
		}

		/// <summary>
		/// Level data as a caller would supply it: five levels, each drawn as a button that records
		/// the clicked index in chosen, which stays -1 until a click.
		/// </summary>
		class Levels : IGameLevelData
		{
			public int chosen = -1;

			public int GetLevelCount() { return 5; }

			public void DrawLevelInfo(PercentRect container, int index)
			{
				if (GUI.Button(container.GetRect(), "Level " + (index + 1)))
				{
					chosen = index;
				}
			}
		}

		[Fact]
		public void LevelSelectMenuPagesThroughTheCallersLevelsAndReportsTheChosenOne()
		{
			using (Harness h = new Harness(new[] { "SoundManager" }))
			{
				LevelSelectMenu menu = new GameObject("menu").AddComponent<LevelSelectMenu>();
				menu.title = "Levels";
				menu.rowCount = menu.colCount = 2;
				menu.panelRect = R(0, 0, 100, 100);
				menu.titleRect = R(0, 0, 100, 10);
				menu.gridRect = R(0, 10, 100, 80);
				menu.prevButtonRect = R(0, 90, 20, 10);
				menu.pageNumberRect = R(40, 90, 20, 10);
				menu.nextButtonRect = R(80, 90, 20, 10);
				menu.prevButtonLabel = "<";
				menu.nextButtonLabel = ">";
				Levels levels = new Levels();
				menu.SetLevelData(levels);
				h.Run("wait 1");

				// In the 2 by 2 grid, level 2 sits to the right of level 1 and level 3 sits below
				// it.
				Assert.True(h.Control("Level 2").rect.x > h.Control("Level 1").rect.x && h.Control("Level 3").rect.y > h.Control("Level 1").rect.y);
				// Four slots per page hold levels 1 to 4, so five levels make two pages, labelled
				// 1/2 here, with level 5 on the second page.
				Assert.Null(h.Control("Level 5"));
				Assert.NotNull(h.Control("1/2"));
				Assert.False(h.Control("<").enabled);

				h.Click(">");
				Assert.Equal(1, menu.currentPageIndex);
				Assert.Null(h.Control("Level 1"));
				Assert.False(h.Control(">").enabled);
				h.Click(">");
				// Next is disabled on the last page, so the second click leaves the index at 1.
				Assert.Equal(1, menu.currentPageIndex);

				h.Click("Level 5");
				// Level 5 arrives in the callback as index 4.
				Assert.Equal(4, levels.chosen);
				h.Click("<");
				Assert.NotNull(h.Control("Level 4"));
			}
		}

		[Fact]
		public void LevelCompletePanelTransitionsInCallsItsButtonsAndTransitionsOut()
		{
			using (Harness h = new Harness(new[] { "SoundManager" }))
			{
				List<string> calls = new List<string>();
				GameObject go = new GameObject("complete");
				// The object stays inactive until the transition curves and callbacks are set,
				// then it is activated.
				go.SetActive(false);
				LevelCompletePanel panel = go.AddComponent<LevelCompletePanel>();
				panel.panelRect = R(25, 25, 50, 50);
				panel.title = "Well done";
				panel.titleRect = R(0, 0, 100, 20);
				panel.dialogRect = R(0, 20, 100, 40);
				panel.levelMenuButtonRect = R(0, 80, 30, 20);
				panel.tweakEfficiencyButtonRect = R(35, 80, 30, 20);
				panel.nextLevelButtonRect = R(70, 80, 30, 20);
				panel.levelMenuButtonLabel = "Menu";
				panel.replayButtonLabel = "Replay";
				panel.nextLevelButtonLabel = "Next";
				panel.SetLevelMenuButtonCallback(() => calls.Add("menu"));
				panel.SetReplayButtonCallback(() => calls.Add("replay"));
				panel.SetNextLevelButtonCallback(() => calls.Add("next"));
				panel.showTransitions = true;
				// The in curve rises from 0 to 1 over half a second, and the out curve falls back
				// over the same span.
				panel.inTransitionCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f));
				panel.outTransitionCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f));
				panel.SetInTransitionCompleteCallback(() => calls.Add("in"));
				panel.SetOutTransitionCompleteCallback(() => calls.Add("out"));
				go.SetActive(true);

				h.Run("wait 10");
				// Partway through the in transition, the title is narrower than its final width.
				Assert.InRange(h.Control("Well done").rect.width, 1f, 500f);
				h.Seconds(0.5f);
				// Once fully shown, the title spans the whole panel: 50 percent of 1024 is 512.
				Assert.Equal(512f, h.Control("Well done").rect.width);
				h.Click("Menu");
				h.Click("Replay");
				h.Click("Next");
				panel.disableNextLevelButton = true;
				// Once disableNextLevelButton is set, Next is drawn disabled and this click adds
				// nothing to calls.
				h.Click("Next");
				Assert.False(h.Control("Next").enabled);

				panel.Hide(false);
				h.Run("wait 1");
				Assert.Null(h.Control("Menu"));
				panel.Show();
				h.Run("wait 1");
				Assert.NotNull(h.Control("Menu"));

				panel.Dispose();
				h.Seconds(0.6f);
				// Dispose runs the half-second out transition and then destroys the object;
				// Unity's null comparison is true for a destroyed object.
				Assert.True(go == null);
				Assert.Equal(new[] { "in", "menu", "replay", "next", "out" }, calls);
			}
		}

		[Fact]
		public void StandardAndTutorialPanelsShowTheirContentAndCallTheirButtons()
		{
			using (Harness h = new Harness(new[] { "SoundManager" }))
			{
				List<string> calls = new List<string>();
				StandardPanel standard = new GameObject("standard").AddComponent<StandardPanel>();
				standard.panelRect = R(0, 0, 50, 100);
				standard.title = "Note";
				standard.dialog = "Read me";
				standard.buttonLabel = "OK";
				standard.titleRect = R(0, 0, 100, 20);
				standard.dialogRect = R(0, 20, 100, 60);
				standard.buttonRect = R(0, 80, 100, 20);
				standard.SetButtonClickedCallback(() => calls.Add("ok"));

				TutorialPanel tutorial = new GameObject("tutorial").AddComponent<TutorialPanel>();
				tutorial.panelRect = R(50, 0, 50, 100);
				tutorial.title = "How to";
				tutorial.titleRect = R(0, 0, 100, 20);
				tutorial.imageRect = R(0, 20, 100, 60);
				tutorial.previousButtonRect = R(0, 80, 30, 20);
				tutorial.buttonRect = R(35, 80, 30, 20);
				tutorial.nextButtonRect = R(70, 80, 30, 20);
				tutorial.previousButtonLabel = "<";
				tutorial.buttonLabel = "Done";
				tutorial.nextButtonLabel = ">";
				// Two textures make two tutorial pages to step through with the arrows.
				tutorial.SetTutorialTextures(new Texture[] { new Texture2D { name = "step1" }, new Texture2D { name = "step2" } });
				tutorial.SetButtonClickedCallback(() => calls.Add("done"));
				h.Run("wait 1");

				Assert.NotNull(h.Control("Read me"));
				Assert.Contains("label texture step1", StandIn.Screenshot());
				h.Click(">");
				Assert.Contains("label texture step2", StandIn.Screenshot());
				h.Click(">");
				h.Click("<");
				Assert.Contains("label texture step2", StandIn.Screenshot());
				h.Click("OK");
				h.Click("Done");
				Assert.Equal(new[] { "ok", "done" }, calls);

				// one texture: nothing to page through
				tutorial.SetTutorialTextures(new Texture[] { new Texture2D { name = "only" } });
				h.Run("wait 1");
				Assert.False(h.Control(">").enabled);
				Assert.Contains("label texture only", StandIn.Screenshot());
				Assert.True(h.Control("Done").enabled);
			}
		}

		[Fact]
		public void PanelRectsMadeFromAScreenRectOrCopiedLayOutAsTheirSource()
		{
			using (Harness h = new Harness(new[] { "SoundManager" }))
			{
				// the right half's button given as its rect on screen
				StandardPanel right = new GameObject("right").AddComponent<StandardPanel>();
				right.panelRect = R(50, 0, 50, 100);
				right.titleRect = right.dialogRect = R(0, 0, 100, 20);
				// The button is given in screen pixels inside the right half, which is 512 wide
				// starting at x 512. So x 640 is 128 pixels in, or 25 percent, and the width of
				// 256 is 50 percent; the test expects the button to land back on the same pixels.
				right.buttonRect = new PercentRect(new Rect(640, 192, 256, 192), new Rect(512, 0, 512, 768)) { horizontalAlignment = PercentRect.HorizontalAlignment.Free, verticalAlignment = PercentRect.VerticalAlignment.Free };
				right.title = right.dialog = "Right";
				right.buttonLabel = "Here";

				// the left half's title a square, clamped, not fluid rect; its dialog a copy, its button a clone
				PercentRect square = R(10, 10, 80, 20);
				// The title's height is capped at 50 and its width made square to it, giving 50 by
				// 50.
				square.aspectRatio = PercentRect.AspectRatio.SquareHeight;
				square.maxH = 50;
				square.minX = 100;
				square.isFluid = false;
				StandardPanel left = new GameObject("left").AddComponent<StandardPanel>();
				left.panelRect = R(0, 0, 50, 100);
				left.titleRect = square;
				// The dialog gets a PercentRect built from the square and the button gets a Clone
				// of it; both must lay out to the same rect as the title.
				left.dialogRect = new PercentRect(square);
				left.buttonRect = square.Clone();
				left.title = "Title";
				left.dialog = "Dialog";
				left.buttonLabel = "Button";
				h.Run("wait 1");

				Assert.Equal("(x:640, y:192, width:256, height:192)", h.Control("Here").rect.ToString());
				// x 51 and y 77 are 10 percent of the 512-wide left half and of the 768-high
				// screen, rounded.
				Assert.Equal("(x:51, y:77, width:50, height:50)", h.Control("Title").rect.ToString());
				Assert.Equal(h.Control("Title").rect, h.Control("Dialog").rect);
				Assert.Equal(h.Control("Title").rect, h.Control("Button").rect);
			}
		}

		[Fact]
		public void AGamePanelSlidesInAndOutOnBothAxesTowardsItsTargetsAndFadesInAfterwards()
		{
			using (Harness h = new Harness(new[] { "SoundManager" }))
			{
				GameObject go = new GameObject("sliding");
				go.SetActive(false);
				PhotonLink.Panels.FadeTransitionPanel panel = go.AddComponent<PhotonLink.Panels.FadeTransitionPanel>();
				panel.enableClickThrough = true;
				panel.panelContainer = new GUIItem { label = "slide", pRect = R(25, 25, 50, 50) };
				panel.inTransitionType = panel.outTransitionType = PhotonLink.Panels.PanelAnimationType.linear;
				panel.inTransitionProperty = panel.outTransitionProperty = PhotonLink.Panels.PanelAnimationProperty.xy;
				// Read as percentages, the slide starts at 0, 100 and leaves towards 100, 0, the
				// two corners named below.
				panel.inTransitionInitialValues = new Vector2(0, 100);
				panel.outTransitionFinalValues = new Vector2(100, 0);
				go.SetActive(true);

				// in from the bottom left corner to (256, 192), out towards the top right one
				h.Seconds(0.5f);
				// Halfway in, the panel lies between the start corner and its target at 256, 192,
				// which are 25 percent of 1024 and of 768.
				Assert.InRange(h.Control("slide").rect.x, 1f, 255f);
				Assert.InRange(h.Control("slide").rect.y, 193f, 767f);
				h.Seconds(1f);
				panel.Hide();
				h.Seconds(0.5f);
				Assert.InRange(h.Control("slide").rect.x, 257f, 1023f);
				Assert.InRange(h.Control("slide").rect.y, 1f, 191f);
				h.Seconds(1f);
				// After the out transition, the panel deactivates its own object.
				Assert.False(go.activeSelf);

				// Switching the in transition to alpha makes the next Show fade rather than slide,
				// so the GUI colour's alpha is partway up half a second in.
				panel.inTransitionProperty = PhotonLink.Panels.PanelAnimationProperty.alpha;
				panel.Show();
				h.Seconds(0.5f);
				Assert.InRange(GUI.color.a, 0.1f, 0.9f);
			}
		}
	}
}

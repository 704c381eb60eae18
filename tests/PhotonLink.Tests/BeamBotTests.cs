/*
 * Plays levels as a player would and checks which state the BeamBot singleton is in and what
 * StandIn.Screenshot shows; the last test edits the game data before the scene loads.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using PhotonLink.BeamBotStates;
using PhotonLink.Data;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	public class BeamBotTests
	{
		/// <summary>
		/// True when the BeamBot singleton reports that it is in the given state type.
		/// </summary>
		static bool In(Type state) { return BeamBot.Instance.IsInState(state); }

		[Fact]
		public void AfterTheFirstHintTimingTheBulbShowsTheHintWhichTurnsCorrectWhenPlacedAsHinted()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				// At 15 seconds into the level no hint button is drawn yet; 10 seconds later, 25
				// in all, it can be tapped.
				game.Seconds(15);
				Assert.DoesNotContain("hintButton", StandIn.Screenshot());
				game.Seconds(10);
				game.Tap("hintHook/hintButton(Clone) material hintBulb");
				Assert.True(In(typeof(BeamBotHintRevealState)));
				Assert.DoesNotContain("hintButton", StandIn.Screenshot());
				// The hint prism is drawn at the same screen point as tile22.
				Assert.Equal(game.At("tile22 material"), game.At("hintReflectivePrism(Clone) material hintNormal"));

				game.Seconds(1.5f);
				// After 1.5 seconds, the drag from (128, 528) to (608, 432) places the item as
				// hinted, so the hint turns to its correct look.
				game.Run("drag 128 528 608 432");
				Assert.Contains("hintReflectivePrism(Clone) material hintCorrect", StandIn.Screenshot());
				Assert.True(In(typeof(BeamBotExcitedState)));
			}
		}

		[Fact]
		public void BeamBotGreetsWithTheTutorialReplaysItOnATapSleepsWhenLeftAloneAndWakesOnATouch()
		{
			using (Harness game = Harness.Game())
			{
				game.EnterLevel(0, 0);
				Assert.True(In(typeof(BeamBotGreetingState)));
				Assert.Contains("tutorialHook/tutorialFirstLight(Clone)", StandIn.Screenshot());
				// The greeting shows the tutorial; 2 seconds later BeamBot is idle and the
				// tutorial is gone.
				game.Seconds(2);
				Assert.True(In(typeof(BeamBotIdleState)));
				Assert.DoesNotContain("tutorialFirstLight", StandIn.Screenshot());

				game.Tap("object BeamBot material");
				Assert.True(In(typeof(BeamBotTapState)));
				Assert.Contains("tutorialHook/tutorialFirstLight(Clone)", StandIn.Screenshot());

				// After 60 seconds with no input BeamBot sleeps; a click at (512, 336) and 1.5
				// seconds bring back the idle face.
				game.Seconds(60);
				Assert.True(In(typeof(BeamBotAbandonedState)));
				Assert.Contains("BeamBot/sleepingFace material", StandIn.Screenshot());
				game.Run("click 512 336");
				game.Seconds(1.5f);
				Assert.True(In(typeof(BeamBotIdleState)));
				Assert.Contains("BeamBot/idleFace material", StandIn.Screenshot());
			}
		}

		[Fact]
		public void WithoutATutorialBeamBotGigglesOnATapAndAnExitLightingExcitesHim()
		{
			using (Harness game = Harness.Game())
			{
				// Unlocks every level so that level (0, 1) can be entered; the test then checks
				// that it shows no tutorial.
				game.Run("console unlockalllevels");
				game.EnterLevel(0, 1);
				game.Seconds(2);
				game.Tap("object BeamBot material");
				Assert.True(In(typeof(BeamBotTapState)));
				Assert.True(BeamBot.Instance.beamBotAnimation.IsPlaying("tap"));
				Assert.DoesNotContain("tutorialHook/", StandIn.Screenshot());

				game.Seconds(2);
				// Dragging from (128, 432) to (608, 432) lights the exit on tile20 in white, which
				// excites BeamBot.
				game.Run("drag 128 432 608 432");
				game.Seconds(1);
				Assert.Contains("tile20/lightExit(Clone) material exitOnWhite", StandIn.Screenshot());
				Assert.True(In(typeof(BeamBotExcitedState)));
				Assert.Contains("BeamBot/excitedFace material", StandIn.Screenshot());
			}
		}

		[Fact]
		public void AHintForAMirrorIsIncorrectUnderASplitterTurnedTheSameWay()
		{
			using (Harness game = PlayTests.GameOn(data =>
			{
				// Adds BeamSplitter after Reflector in the first item list, and a BeamSplitter
				// goal after the first goal list that ends in a modifierGoal of 1; a count of 1
				// makes each Replace change only the first match.
				string file = Path.Combine(data, "GameAssetData.json"), json = File.ReadAllText(file);
				json = new Regex(@"\[""Reflector""\]").Replace(json, @"[""Reflector"", ""BeamSplitter""]", 1);
				File.WriteAllText(file, new Regex(@"""modifierGoal"": 1}\]").Replace(json, @"""modifierGoal"": 1}, {""type"": ""BeamSplitter"", ""modifierGoal"": 1}]", 1));
			}))
			{
				game.EnterLevel(0, 0);
				game.Seconds(25);
				game.Tap("hintHook/hintButton(Clone) material hintBulb");
				game.Seconds(1.5f);
				// This drag starts at (128, 432), not at (128, 528) as in the first test, and lays
				// a splitter on tile22.
				game.Run("drag 128 432 608 432");
				Assert.Contains("tile22/beamSplitterPrism(Clone)", StandIn.Screenshot());
				Assert.Contains("hintReflectivePrism(Clone) material hintIncorrect", StandIn.Screenshot());
			}
		}
	}
}

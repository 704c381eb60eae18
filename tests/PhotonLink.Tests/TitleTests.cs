/*
 * Drives the whole game through a test harness to check the title screen: Play reaches level
 * select and logs events, Escape opens an exit dialog, and console commands report the version,
 * reject unknown input and save volumes. Each test creates a game, advances time with Seconds,
 * sends clicks or commands, then checks the current state, the log or saved preferences.
 */
using System.Text.RegularExpressions;
using PhotonLink.States;
using StemFramework.Sound;
using UnityEngine;
using Xunit;

namespace PhotonLink.Tests
{
	public class TitleTests
	{
		/// <summary>
		/// Multiline makes ^ match at the start of every log line, so each line beginning with
		/// [Event] counts once.
		/// </summary>
		static int Events(string log) { return Regex.Matches(log, @"^\[Event\]", RegexOptions.Multiline).Count; }

		[Fact]
		public void PlayFadesIntoThePackViewAndLogsAnalytics()
		{
			using (Harness game = Harness.Game())
			{
				game.Seconds(1);
				Assert.IsType<GameTitleState>(GameManager.Instance.GetCurrentState());
				// Counting first lets the later check require only growth, not an exact event
				// count.
				int before = Events(game.Log);

				game.Click("Play");
				game.Seconds(1);

				Assert.IsType<LevelSelectState>(GameManager.Instance.GetCurrentState());
				Assert.True(Events(game.Log) > before);
			}
		}

		[Fact]
		public void EscapeOpensTheExitDialogWhoseCancelClosesAndOkQuits()
		{
			using (Harness game = Harness.Game())
			{
				game.Seconds(1);
				game.Run("key escape");
				Assert.True(BackPress.instance.exitPanel.activeSelf);
				// While the dialog is open the Play control must not be found, and it must be
				// found again after Cancel.
				Assert.Null(game.Control("Play"));

				game.Click("Cancel");
				Assert.False(BackPress.instance.exitPanel.activeSelf);
				Assert.NotNull(game.Control("Play"));

				game.Run("key escape");
				game.Click("OK");
				Assert.True(StandIn.QuitRequested);
			}
		}

		[Fact]
		public void ConsoleRunsVersionAndMuteAndRefusesUnknownCommands()
		{
			using (Harness game = Harness.Game())
			{
				game.Run("console version", "console bogus", "console mute");
				Assert.Contains("Version: 1.0.4.0", game.Log);
				Assert.Contains("Unknown command: bogus", game.Log);
				// Mute is checked through the saved sfxVolume preference being zero.
				Assert.Equal(0f, PlayerPrefs.GetFloat("sfxVolume"));

				// the saved volumes are read back by a new start
				using (Harness again = game.Restart())
				{
					Assert.Equal(0f, SoundManager.Instance._musicAudioSource.volume);
					Assert.Equal(0f, SoundManager.Instance._SFXAudioSource.volume);
					// Unmute must set the live music volume and the saved musicVolume preference
					// to 1.
					again.Run("console unmute");
					Assert.Equal(1f, SoundManager.Instance._musicAudioSource.volume);
					Assert.Equal(1f, PlayerPrefs.GetFloat("musicVolume"));
				}
			}
		}
	}
}

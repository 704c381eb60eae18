/*
 * Drives the bot's reaction to a tap. OnEnter picks a mode from the current level. With no
 * tutorial prefab the bot giggles; otherwise it talks and spawns the tutorial under its tutorial
 * hook. Update polls each frame for the reaction to end, then starts the pre-exit sequence toward
 * idle. OnExit stops the bot's audio channel and destroys any leftover tutorial.
 */
using PhotonLink.Data;
using StemFramework.Analytics;
using StemFramework.Sound;
using System;
using StemFramework.Utils;
using UnityEngine;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotTapState : BeamBotState
	{
		private enum TapReactionType
		{
			giggle,
			tutorial
		}

		private GameObject _tutorial = null;
		private Animation _tutorialAnimation = null;
		/// <summary>
		/// Set in OnEnter and read by Update and HasPriorityOverReaction. Before OnEnter it holds
		/// giggle, the enum's zero value.
		/// </summary>
		private BeamBotTapState.TapReactionType _tapMode;

		public override void OnEnter()
		{
			base.OnEnter();
			if (GameManager.Instance.CurrentLevel.tutorial == null)
			{
				Giggle();
			}
			else
			{
				Tutorial();
			}
		}

		private void Giggle()
		{
			_tapMode = BeamBotTapState.TapReactionType.giggle;
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.BeambotTouch("laugh"));
			//Achievements
			AchievementManager.Instance.SpecialAchievement(AchievementSpecialType.BeamBotGiggle);
			//audio
			SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_tickled);
			//Animation
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.tapAnimation);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);
		}

		/// <summary>
		/// Picks the talking clip from a bound ten times the clip count, then divides the draw by
		/// ten with integer division, so with three clips a draw of 27 selects index 2.
		/// </summary>
		private void Tutorial()
		{
			//audio
			SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_talking[StemFramework.Utils.Random.PsuedoRandom((ushort)(GameAudio.Instance.beambot_talking.Length * 10)) / 10]);
			//Animation
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.greetingAnimation);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);

			_tapMode = BeamBotTapState.TapReactionType.tutorial;
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.BeambotTouch("tutorial"));
			// Zeroed local position and rotation and unit scale make the tutorial sit exactly at
			// the hook, whatever the prefab's own transform holds.
			_tutorial = UnityEngine.Object.Instantiate(GameManager.Instance.CurrentLevel.tutorial);
			_tutorial.transform.parent = BeamBot.Instance.tutorialHook.transform;
			_tutorial.transform.localPosition = Vector3.zero;
			_tutorial.transform.localEulerAngles = Vector3.zero;
			_tutorial.transform.localScale = new Vector3(1f, 1f, 1f);
			_tutorialAnimation = _tutorial.GetComponent<Animation>();
			// Playing once lets isPlaying turn false when the clip ends, which is the signal
			// Update waits for.
			_tutorialAnimation.wrapMode = WrapMode.Once;
			_tutorialAnimation.Play(_tutorialAnimation.clip.name);

			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.TutorialImageShowed(true, _tutorial.name));
		}

		private void RemoveTutorial()
		{
			UnityEngine.Object.Destroy(_tutorial);
			_tutorial = null;
			_tutorialAnimation = null;
		}

		public override void Update()
		{
			base.Update();
			switch (_tapMode)
			{
				case BeamBotTapState.TapReactionType.giggle:
					// The _inPreExitTransition check stops the exit coroutine from being started
					// again on later frames while it is already running.
					if (BeamBot.Instance.CheckForAnimationComplete() && _inPreExitTransition == false)
					{
						BeamBot.Instance.StartCoroutine(PreExitSequence(new OnExitInitiated(BeamBot.Instance.RequestIdleState)));
					}
					break;
				case BeamBotTapState.TapReactionType.tutorial:
					// RemoveTutorial nulls _tutorialAnimation, so this branch fires once per
					// tutorial.
					if (_tutorialAnimation != null && !_tutorialAnimation.isPlaying)
					{
						RemoveTutorial();
						BeamBot.Instance.StartCoroutine(PreExitSequence(new OnExitInitiated(BeamBot.Instance.RequestIdleState)));
					}
					break;
			}
		}

		/// <summary>
		/// A giggle outranks every reaction, while a tutorial outranks only levelComplete. The
		/// default branch covers enum values outside the two named ones.
		/// </summary>
		public override bool HasPriorityOverReaction(BotReactions botReaction)
		{
			switch (_tapMode)
			{
				case BeamBotTapState.TapReactionType.giggle:
					return true;
				case BeamBotTapState.TapReactionType.tutorial:
					return botReaction == BotReactions.levelComplete;
				default:
					return true;
			}
		}

		public override void OnExit()
		{
			//stop the sound channel
			SoundManager.Instance.StopSFXChannel(BeamBot.Instance.dedicatedAudioChannel);
			//Destroy any tutorial that player may have missed
			RemoveTutorial();
		}
	}
}

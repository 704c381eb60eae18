/*
 * Shows a hint revealed on the board. Entry plays the hint sound and the panel opening clip once.
 * When that clip completes, Update starts the exit, which plays the closing clip with a 0.3 s
 * cross-fade, waits for it to finish and then requests idle. Exit stops the dedicated sound
 * channel.
 */
using UnityEngine;
using System.Collections;
using PhotonLink.Data;
using StemFramework.Sound;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotHintRevealState : BeamBotState 
	{
		public override void OnEnter() 
		{
			base.OnEnter();
			SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.hint_appears_on_board);
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.modifierPanelAnimations[0]);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);
		}

		public override void Update() 
		{
			base.Update();
			if(BeamBot.Instance.CheckForAnimationComplete() && !_inPreExitTransition) 
			{
				BeamBot.Instance.StartCoroutine(PreExitSequence(BeamBot.Instance.RequestIdleState));
			} 
		}

		public override bool HasPriorityOverReaction(BotReactions botReaction) 
		{
			// Returns false only for the lightExit reaction.
			return (botReaction != BotReactions.lightExit);
		}

		public override IEnumerator PreExitSequence(OnExitInitiated transitionRequest)
		{
			if (!_inPreExitTransition)
			{
				_inPreExitTransition = true;
				// PlayMode.StopAll stops every other clip on the component while the closing clip
				// fades in.
				BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.modifierPanelAnimations[2], 0.3f, PlayMode.StopAll);
				BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
				// Wait for animation conclusion
				while(!BeamBot.Instance.CheckForAnimationComplete())
				{
					yield return null;
				}

				if (transitionRequest != null)
				{
					// Trigger Exit
					transitionRequest();
				}
			}
		}

		public override void OnExit()
		{
			SoundManager.Instance.StopSFXChannel(BeamBot.Instance.dedicatedAudioChannel);

			base.OnExit();
		}
	}
}

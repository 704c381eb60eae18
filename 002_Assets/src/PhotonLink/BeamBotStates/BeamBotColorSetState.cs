/*
 * Drives the bot while a modifier panel is open. On entry it plays the opening clip
 * modifierPanelAnimations[0] once. Once that completes, Update switches to the looping clip [1].
 * PreExitSequence plays the closing clip [2] and then calls the exit request. The state never
 * leaves on its own, so the exit sequence must be started from outside.
 */
using UnityEngine;
using System.Collections;
using PhotonLink.Data;
using StemFramework.Sound;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotColorSetState : BeamBotState 
	{

		public override void OnEnter() 
		{
			base.OnEnter();
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.modifierPanelAnimations[0]);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);
		}

		public override void Update() 
		{
			base.Update();
			// The _inPreExitTransition check keeps the loop clip from replacing the closing clip
			// once the exit sequence has begun.
			if(BeamBot.Instance.CheckForAnimationComplete() && !_inPreExitTransition) 
			{
				BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.modifierPanelAnimations[1]);
				BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Loop;
			} 
		}

		/// <summary>
		/// Returns false only for the colorFilter reaction.
		/// </summary>
		public override bool HasPriorityOverReaction(BotReactions botReaction) 
		{
			return (botReaction != BotReactions.colorFilter);
		}

		public override IEnumerator PreExitSequence(OnExitInitiated transitionRequest)
		{
			if (!_inPreExitTransition)
			{
				_inPreExitTransition = true;
				// PlayMode.StopAll stops every other clip on the component while the closing clip
				// fades in over 0.3 s.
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
	}
}

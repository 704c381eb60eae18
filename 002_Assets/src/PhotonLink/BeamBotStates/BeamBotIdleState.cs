/*
 * Loops the idle clip and runs two timers. The first is a hint timer shared on BeamBot: while
 * hints are enabled and none is active, it counts toward hintTimings[HintIndex] and then moves to
 * the hint prompt. The second is a local abandon timer that any touch resets. A touch that ends on
 * the bot moves to the tap state.
 */
using UnityEngine;
using System.Collections;
using StemFramework.Sound;
using StemFramework.Analytics;
using PhotonLink.Data;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotIdleState : BeamBotState 
	{
		private float _abandonTimer = 0f;

		public override void OnEnter() 
		{
			base.OnEnter();
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.idleAnimation);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Loop;
			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);
			_abandonTimer = 0f;
		}

		public override void Update() 
		{
			base.Update();

			if(BeamBot.Instance.UseHints && !BeamBot.Instance.HintActive)
			{
				BeamBot.Instance.HintTimer += Time.deltaTime;
			}
			if(BeamBot.Instance.HintTimer > BeamBot.Instance.hintTimings[BeamBot.Instance.HintIndex]
            && BeamBot.Instance.UseHints && !_inPreExitTransition)
			{
				BeamBot.Instance.StartCoroutine(PreExitSequence(BeamBot.Instance.RequestHintPromptState));
			}

			_abandonTimer += Time.deltaTime;
			// Past timeToAbandon the idle clip is set to play once, so its current cycle runs out
			// and the abandoned state follows; a new touch restores looping.
			if(_abandonTimer > BeamBot.Instance.timeToAbandon)
			{
				BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
				if(BeamBot.Instance.CheckForAnimationComplete())
				{
					IdleToAbandon();
				}
			}
		}

		public override IEnumerator PreExitSequence(OnExitInitiated transitionRequest)
		{
			if (!_inPreExitTransition)
			{
				// The flag is raised before deferring to the base sequence, so Update and the
				// touch handlers do not start another exit while it runs.
				_inPreExitTransition = true;
				yield return BeamBot.Instance.StartCoroutine(base.PreExitSequence(transitionRequest));
			}
		}

		public override void OnTouchBeganHandler(Vector3 position)
		{
			base.OnTouchBeganHandler(position);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Loop;
			_abandonTimer = 0f;
		}

		public override void OnTouchActiveHandler(Vector3 position)
		{
			base.OnTouchActiveHandler(position);
			_abandonTimer = 0f;
		}

		public override void OnTouchEndHandler(Vector3 position)
		{
			base.OnTouchEndHandler(position);
			if(BeamBot.Instance.CheckForTapBeamBot(position) && !_inPreExitTransition)
			{
				BeamBot.Instance.StartCoroutine(PreExitSequence(BeamBot.Instance.RequestTapState));
			}
		}

		private void IdleToAbandon()
		{
			BeamBot.Instance.RequestAbandonedState();
		}
	}
}

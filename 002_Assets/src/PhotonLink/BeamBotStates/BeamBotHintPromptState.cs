/*
 * Announces that a hint is available. Entry plays the idea sound and the hint clip, zeroes the
 * hint timer and marks a hint active, which pauses the idle state's hint timer. It then spawns a
 * hint button under the hint hook. When the clip ends the state returns to idle, but the button
 * stays until it is clicked or HideHintPanel is called. SetupHintPanel must run before entry,
 * because ShowHintPanel hands the button whatever callback is stored at that moment.
 */
using UnityEngine;
using System.Collections;
using PhotonLink.UI;
using PhotonLink.Data;
using StemFramework.Sound;
using StemFramework.Analytics;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotHintPromptState : BeamBotState 
	{
		private const float HINT_TOUCH_DRAG_THRESHOLD = 0.05f;

		public delegate void HintRevealCallback();
		private HintRevealCallback _onHintClickCallback = null;
		private GameObject _hintObject = null;

		public override void OnEnter() 
		{
			base.OnEnter();
			SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_idea);
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.hintAnimation);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);

			BeamBot.Instance.HintTimer = 0f;
			BeamBot.Instance.HintActive = true;
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.HintAvailable(BeamBot.Instance.HintIndex));

			ShowHintPanel();
		}

		public void SetupHintPanel(HintRevealCallback callback)
		{
			// After the caller's action, a click resets the timer, clears HintActive and advances
			// HintIndex, so idle starts counting toward the next entry of hintTimings.
			_onHintClickCallback = () =>
			{
				callback();
				BeamBot.Instance.HintTimer = 0f;
				BeamBot.Instance.HintActive = false;
				BeamBot.Instance.HintIndex++;
				Object.Destroy(_hintObject);
			};
		}

		private void ShowHintPanel()
		{
			// Only allow one of these things to be open at a time
			if(_hintObject == null)
			{
				_hintObject = Object.Instantiate(GameUI.Instance.hintButton);
				_hintObject.GetComponent<HintButton>().SetHintCallback(_onHintClickCallback);
				_hintObject.transform.parent = BeamBot.Instance.hintHook.transform;
				_hintObject.transform.localPosition = Vector3.zero;
			}
		}

		public void HideHintPanel()
		{
			if(_hintObject == null) 
			{
				return;
			}
			Object.Destroy(_hintObject);
		}

		public override void Update() 
		{
			base.Update();
			if(BeamBot.Instance.CheckForAnimationComplete() && !_inPreExitTransition) 
			{
				BeamBot.Instance.StartCoroutine(PreExitSequence(BeamBot.Instance.RequestIdleState));
			} 
		}

		/// <summary>
		/// No closing clip is played here; the sequence only waits for the current clip to end
		/// before requesting the next state.
		/// </summary>
		public override IEnumerator PreExitSequence(OnExitInitiated transitionRequest)
		{
			if (!_inPreExitTransition)
			{
				_inPreExitTransition = true;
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

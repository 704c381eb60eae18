/*
 * Plays the excited sound and one randomly picked excited clip once, then returns to idle through
 * the base exit sequence when the clip completes. Exit stops the sound. The recorded entry time
 * lets callers rate-limit this state through IsBeambotExcitable.
 */
using UnityEngine;
using StemFramework.Sound;
using PhotonLink.Data;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotExcitedState : BeamBotState 
	{
		private const float _EXCITED_THRESHOLD = 10f;

		private float _lastTimeExcited = Time.time;

		public override void OnEnter() 
		{
			_lastTimeExcited = Time.time;
			base.OnEnter();
			SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_excited);

			int index = Random.Range(0, BeamBot.Instance.excitedAnimations.Length);
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.excitedAnimations[index]);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
			BeamBot.Instance.SetFace(BeamBot.Instance.excitedFace);
		}

		/// <summary>
		/// True once more than ten seconds have passed since the last entry: entered at 5 s, it
		/// turns true after 15 s.
		/// </summary>
		public bool IsBeambotExcitable()
		{
			return (Time.time - _lastTimeExcited > _EXCITED_THRESHOLD);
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
		/// Returns false only for the lightCore and lightExit reactions.
		/// </summary>
		public override bool HasPriorityOverReaction(BotReactions botReaction) 
		{
			return (botReaction != BotReactions.lightCore && botReaction != BotReactions.lightExit);
		}

		public override void OnExit()
		{
			SoundManager.Instance.StopSFXChannel(BeamBot.Instance.dedicatedAudioChannel);

			base.OnExit();
		}
	}
}

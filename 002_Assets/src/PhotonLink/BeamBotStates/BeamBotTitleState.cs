using PhotonLink.Data;
using StemFramework.Sound;
using System.Collections;
using UnityEngine;

namespace PhotonLink.BeamBotStates
{
	/// <summary>
	/// Title-screen pose: the bot is placed at titleScreenPosition, plays its intro once, then
	/// hovers in a loop.
	/// </summary>
	public class BeamBotTitleState : BeamBotState
	{
		private bool _initalAnimationFinished = false;

		public override void OnEnter()
		{
			base.OnEnter();
			BeamBot.Instance.mirrorHook.SetActive(true);
			//We need to clear our particles so as to not immediately display them.
			ParticleSystem[] particleSystems = BeamBot.Instance.particleSystems;
			// Clear drops particles that are already alive and Stop halts emission.
			// RestartParticles plays them again at the end of the frame.
			for (int i = 0; i < particleSystems.Length; i++)
			{
				ParticleSystem ps = particleSystems[i];
				ps.Clear();
				ps.Stop();
			}

			BeamBot.Instance.beamBot.transform.position = BeamBot.Instance.titleScreenPosition;
			// A negative x scale mirrors the bot, and it is combined with a 180° turn about y.
			BeamBot.Instance.transform.localScale = new Vector3(-1f, 1f, 1f);
			BeamBot.Instance.transform.eulerAngles = new Vector3(0f, 180f, 0f);

			// The flag is reset on every entry so the switch to hover happens again each time the
			// title is shown.
			_initalAnimationFinished = false;
			//Animation
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.introAnimation);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);

			//We want to start the particles at the end of the frame.
			BeamBot.Instance.StartCoroutine(RestartParticles());
		}

		private IEnumerator RestartParticles()
		{
			//Restart the Particles at the end of the frame.
			yield return new WaitForEndOfFrame();
			ParticleSystem[] particleSystems = BeamBot.Instance.particleSystems;
			for (int i = 0; i < particleSystems.Length; i++)
			{
				ParticleSystem ps = particleSystems[i];
				ps.Play();
			}
		}

		public override void Update()
		{
			base.Update();

			// The flag keeps the hover crossfade from being reissued every frame once the intro is
			// done.
			if (!_initalAnimationFinished && BeamBot.Instance.CheckForAnimationComplete() == true)
			{
				BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.introHoverAnimation);
				BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Loop;

				_initalAnimationFinished = true;
			}
		}

		public override IEnumerator PreExitSequence(OnExitInitiated transitionRequest)
		{
			// A request that arrives while an exit is already running is dropped.
			if (_inPreExitTransition == false)
			{
				//Don't Process Another until we are done
				yield return BeamBot.Instance.StartCoroutine(base.PreExitSequence(transitionRequest));
			}
			yield break;
		}

		public override void OnExit()
		{
			// This undoes the SetActive(true) from OnEnter before the base exit runs.
			BeamBot.Instance.mirrorHook.SetActive(false);
			base.OnExit();
		}
	}
}

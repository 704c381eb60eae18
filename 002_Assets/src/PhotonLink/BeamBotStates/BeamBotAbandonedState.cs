/*
 * Puts the bot to sleep. Entering plays a sad sound and a one-shot falling-asleep clip with the
 * sleeping face, and once that clip ends, Update switches to a looping sleep clip and sound. A
 * touch, or the hint timer passing the current hint's delay, starts the wake-up sequence: it plays
 * the wake-up clip, waits for it to finish, then requests idle. The guard flag lets only the first
 * trigger run. Leaving stops the dedicated audio channel so the looping sleep sound ends.
 */
using System.Collections;
using UnityEngine;
using StemFramework.States;
using StemFramework.Sound;

using PhotonLink.Data;

namespace PhotonLink.BeamBotStates
{
    public class BeamBotAbandonedState : BeamBotState
    {
        
        #region Engine Methods
        #region Unity Methods
		public override void OnEnter()
		{   
            base.OnEnter();
            SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_sad);
            BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.fallingAsleepAnimation);
            BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;

            BeamBot.Instance.SetFace(BeamBot.Instance.sleepingFace);
		}
        
        public override void Update()
        {
            base.Update();

            // The hint timer runs only while hints are enabled and none is showing, so time with a
            // hint open is not counted.
            if (BeamBot.Instance.UseHints && !BeamBot.Instance.HintActive)
            {
                BeamBot.Instance.HintTimer += Time.deltaTime;
            }

            if (BeamBot.Instance.HintTimer > BeamBot.Instance.hintTimings[BeamBot.Instance.HintIndex] && BeamBot.Instance.UseHints && !_inPreExitTransition)
            {
                BeamBot.Instance.StartCoroutine(PreExitSequence(BeamBot.Instance.RequestIdleState));
            }

            // The flag check keeps the sleep clip from replacing the wake-up clip once waking has
            // begun.
            if (BeamBot.Instance.CheckForAnimationComplete() && !_inPreExitTransition)
            {
                SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_asleep, 1f, true, 0f);
                BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.sleepingAnimation);
                BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Loop;
            }
        }
        #endregion
        #endregion

        public override IEnumerator PreExitSequence(OnExitInitiated transitionRequest)
        {   
            if (!_inPreExitTransition)
            {
                _inPreExitTransition = true;
                BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.wakeUpAnimation, 0.3f, PlayMode.StopAll);
                BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
                Debug.Log("BeamBot's sleepy nose bubble pops, and he perks up.");
                // Polled once per frame until the wake-up clip stops playing.
                while(!BeamBot.Instance.CheckForAnimationComplete()){
                    yield return null;
                }

                if (transitionRequest != null)
                {
                    transitionRequest();
                }
            }
        }
    
        public override void OnTouchBeganHandler(Vector3 position)
        {
            base.OnTouchBeganHandler(position);
            BeamBot.Instance.StartCoroutine(PreExitSequence(BeamBot.Instance.RequestIdleState));
        }

        public override void OnExit()
        {
            SoundManager.Instance.StopSFXChannel(BeamBot.Instance.dedicatedAudioChannel);
            base.OnExit();
        }
    }
}

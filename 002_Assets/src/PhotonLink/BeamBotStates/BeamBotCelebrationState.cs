/*
 * Plays the one-shot celebration clip and sound with the excited face. Once the clip ends, it sets
 * postCelebration, which IsFinishedCelebrating reads, and loops the idle clip. It refuses every
 * reaction, and leaving stops the dedicated audio channel.
 */
using StemFramework.Sound;
using UnityEngine;
using StemFramework.States;
using PhotonLink.Data;

namespace PhotonLink.BeamBotStates
{
    public class BeamBotCelebrationState : BeamBotState
    {
        public bool postCelebration = false;
        
        public override void OnEnter()
        {
            base.OnEnter();
            postCelebration = false;
            
            SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_celebration);
            BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.celebratingAnimation);
            BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;

            BeamBot.Instance.SetFace(BeamBot.Instance.excitedFace);
        }

        public override void Update()
        {
            base.Update();

            if (BeamBot.Instance.CheckForAnimationComplete())
            {
                postCelebration = true;

                BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.idleAnimation);
                BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Loop;
            }
        }

        /// <summary>
        /// Returning false for every reaction means no Check method can interrupt a celebration;
        /// only a direct request leaves it.
        /// </summary>
        public override bool HasPriorityOverReaction(BotReactions botReaction)
        {
            return false;
        }

        public override void OnExit()
        {
            SoundManager.Instance.StopSFXChannel(BeamBot.Instance.dedicatedAudioChannel);
            base.OnExit();
        }
    }
}

/*
 * Holds the game's audio clip references in one ScriptableObject asset, loaded on first access
 * through the static Instance property and cached after that. GetPackMusic chooses a pack's music
 * from the player's progress. A locked pack gets the space background, an unlocked but unfinished
 * pack gets its lite tune, and a completed pack gets its full tune. Pack numbers are zero-based,
 * so pack 0 maps to packTune01.
 */
using StemFramework.Sound;
using UnityEngine;

namespace PhotonLink.Data
{
    internal class GameAudio : ScriptableObject
    {
        /// <summary>
        /// Cached asset. It stays null until the first Instance read and is set only by a
        /// successful load.
        /// </summary>
        private static GameAudio _instance = null;

        public AudioClip gameMusic;
        public AudioClip clickSFX;
        public AudioClip frequencyToneSFX;
        public AudioClip toolUseSFX;
        public AudioClip rotateToolSFX;
        public AudioClip successSFX;
        public AudioClip exitHitSFX;
        public AudioClip switchOnSFX;
        public AudioClip switchOffSFX;
        public AudioClip wallUpSFX;
        public AudioClip wallDownSFX;
        public AudioClip lightSourceSFX;
        public AudioClip lightObstructedSFX;
        public AudioClip colorFilterSFX;
        public AudioClip spaceBackground;

        public AudioClip radioTuning;

        public AudioClip packTune01;
        public AudioClip packTune02;
        public AudioClip packTune03;
        public AudioClip packTune04;

        public AudioClip packTune01_lite;
        public AudioClip packTune02_lite;
        public AudioClip packTune03_lite;
        public AudioClip packTune04_lite;

        public AudioClip beambot_greeting;
        public AudioClip beambot_celebration;
        public AudioClip beambot_excited;
        public AudioClip beambot_tickled;
        public AudioClip beambot_sad;
        public AudioClip beambot_asleep;

        public AudioClip beambot_redWhistle;
        public AudioClip beambot_orangeWhistle;
        public AudioClip beambot_yellowWhistle;
        public AudioClip beambot_greenWhistle;
        public AudioClip beambot_blueWhistle;
        public AudioClip beambot_violetWhistle;

        public AudioClip[] beambot_talking;
        public AudioClip beambot_idea;

        public AudioClip hint_appears_on_board;
        public AudioClip color_filter4;
        public AudioClip exit_hit4;
        public AudioClip exit_retract;
        public AudioClip achievement;
        public AudioClip beaconActivating;

        public AudioClip PP_Callback_box;

        public AudioClip level_lightup;
        public AudioClip wall_collapsed;
        public AudioClip wall_erected;
        public AudioClip tool_reset;
        public AudioClip[] core;
        public AudioClip tool_pickup;

        public AudioClip level_enter;
        public AudioClip clear_board;

        public static GameAudio Instance
        {
            get
            {
                // Resources.Load returns null when nothing is found at the path, and the as-cast
                // gives null for an asset of another type. In both cases the cache stays null and
                // the next Instance read tries the load again.
                if (_instance == null) _instance = Resources.Load("Data/GameAudio") as GameAudio;

                return _instance;
            }
        }

        /// <summary>
        /// The order of checks matters: lock state first, then completion. Example: pack 2 is
        /// unlocked but not completed, so the result is packTune03_lite. Once every level in pack 2
        /// is completed, the result is packTune03.
        /// </summary>
        public AudioClip GetPackMusic(int packNum)
        {
            // IsPackUnlocked also returns false for a pack number at or past the end of the packs
            // array, so such numbers get the background here.
            if (!ProgressManager.Instance.progressData.IsPackUnlocked(packNum)) {
                return spaceBackground;
            }

            // A pack number past 3 that is unlocked still falls through to the default cases,
            // which return spaceBackground.
            if (!ProgressManager.Instance.progressData.IsPackCompleted(packNum)) {
                switch (packNum) {
                    case 0:
                        return Instance.packTune01_lite;
                    case 1:
                        return Instance.packTune02_lite;
                    case 2:
                        return Instance.packTune03_lite;
                    case 3:
                        return Instance.packTune04_lite;
                    default:
                        return Instance.spaceBackground;
                }
            }

            switch (packNum) {
                case 0:
                    return Instance.packTune01;

                case 1:
                    return Instance.packTune02;

                case 2:
                    return Instance.packTune03;

                case 3:
                    return Instance.packTune04;

                default:
                    return Instance.spaceBackground;
            }
        }
    }
}

/*
 * Acts as a one-shot trigger. SetTriggerBeaconActivate arms it, and the next
 * TryTriggerBeaconActivate activates the beacon, plays its sound, disarms it and returns true.
 */
using StemFramework.Sound;
using UnityEngine;

namespace PhotonLink.Data 
{
    public class UITriggers 
    {
        bool _beaconActivate = false;

        public void SetTriggerBeaconActivate()
        {
            _beaconActivate = true;
        }

        public bool TryTriggerBeaconActivate()
        {
            if (_beaconActivate) {
                // The flag is cleared before acting, so later calls return false until the trigger
                // is armed again.
                _beaconActivate = false;
                BeamBot.Instance.ActivateBeacon();
                SoundManager.Instance.PlaySFX(GameAudio.Instance.beaconActivating, 1f);

                return true;
            }

            return false;
        }

    }
}

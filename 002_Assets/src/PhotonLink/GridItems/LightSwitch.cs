/*
 * Reuses LightCore's input and output handling and adds a link to one LightWall, plus an optional
 * power line object, both set by SetReactionWall. Turning the switch on brings the wall down
 * through its TurnOff and shows the line; turning it off raises the wall again through its TurnOn
 * and hides the line. id selects a numbered marker material and is the sort key for CompareTo.
 */
using UnityEngine;
using StemFramework.Sound;
using PhotonLink.Data;

namespace PhotonLink.GridItems {
    /// <summary>
    /// LightSwitch inherits LightCore.
    /// It has a LightWall type reaction. Once light comes in, it shuts
    /// the paired LightWall off and change its output so the beam
    /// will penetrate through the LightWall.
    /// </summary>
    class LightSwitch : LightCore, System.IComparable<LightSwitch> {
        public GameObject planeID;
        public Material[] idMaterials;

        private int _id = 0;
        /// <summary>
        /// An id of 0 hides the marker. An id n of 1 or more uses idMaterials[n-1], so id 3 shows
        /// idMaterials[2].
        /// </summary>
        public int id {
            get {
                return _id;
            }
            set {
                _id = value;
                if (_id == 0) {
                    planeID.GetComponent<Renderer>().enabled = false;
                }
                else {
                    planeID.GetComponent<Renderer>().material = idMaterials[_id - 1];
                }
            }
        }

        public LightWall reactionWall {
            get; private set;
        }
        public GameObject powerLine {
            get; private set;
        }

        protected override void Awake() {
            base.Awake();
            Type = LightActuatorType.Switch;
        }


        /// <summary>
        /// Colors the wall with this switch's activation type and hides the line until the switch
        /// turns on. Call it before light arrives, or TurnOn and TurnOff only log a warning.
        /// </summary>
        public void SetReactionWall(LightWall wall, GameObject line) {
            reactionWall = wall;
            reactionWall.SetWallType(this.activationPhotonType);
            powerLine = line;
            if (powerLine) {
                powerLine.SetActive(false);
            }
        }

        public override void OnLightEnter(LightRay lightRay) {
            base.OnLightEnter(lightRay);
        }

        /// <summary>
        /// base.TurnOn returns early when the switch is already on, but this override still runs
        /// its particle, animation, sound and wall steps on every call.
        /// </summary>
        public override void TurnOn() {
            base.TurnOn();
            PlayActivateParticle();
            StopIncompatibleParticle();
            this.PlayActivationAnimation(1);

            SoundManager.Instance.PlaySFX(GameAudio.Instance.switchOnSFX);

            // For a wall, TurnOff means it collapses and lets light through.
            if (reactionWall != null) {
                reactionWall.TurnOff();
                if (powerLine) {
                    powerLine.SetActive(true);
                }
            }
            else {
                Debug.LogWarning("The reaction wall has not been set!");
            }
        }


        public override void TurnOff() {
            base.TurnOff();
            StopActivateParticle();

            SoundManager.Instance.PlaySFX(GameAudio.Instance.switchOffSFX);

            if (reactionWall != null) {
                reactionWall.TurnOn();
                if (powerLine) {
                    powerLine.SetActive(false);
                }
            }
            else {
                Debug.LogWarning("The reaction wall has not been set!");
            }
        }

        /// <summary>
        /// Orders switches by ascending id, so sorting puts id 1 before id 2.
        /// </summary>
        public int CompareTo(LightSwitch other) {
            if (this.id < other.id)
                return -1;
            else if (this.id == other.id)
                return 0;
            else
                return 1;
        }
    }
}

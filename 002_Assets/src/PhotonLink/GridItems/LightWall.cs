/*
 * Acts as a barrier whose _isOn state starts true. Light is accepted as in LightCore: one input
 * per orientation, each paired with a pooled output ray linked as its NextLightRay. While the wall
 * stands the output is held back and the incompatible particle plays; while it is down the output
 * is emitted. TurnOff releases every held output. TurnOn tears down and pools all outputs and
 * unlinks the inputs, so light must enter again. LightSwitch calls these two methods, and
 * GetOutputInformation always reports a single None.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using StemFramework.Sound;
using PhotonLink.Data;


namespace PhotonLink.GridItems {
    /// <summary>
    /// LightWall - one of the universal mechanisms as a reaction mechanism.
    /// The light wall has a specific polarity (type).
    /// </summary>
    class LightWall : GridItem, System.IComparable<LightWall> {
        public GameObject planeID;
        public Material[] wallMaterials;
        public Material[] idMaterials;
        public GameObject effect;

        private List<LightRay> _incidentLights = null;
        private List<GridItemOrientation> _incidentLightsImpactOrientations = null;

        private int _id = 0;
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

        /// <summary>
        /// The wall starts standing, so light arriving before any switch fires is held.
        /// </summary>
        bool _isOn = true;
        List<LightRay> _inputLights = null;
        List<LightRay> _outputLights = null;


        protected override void Awake() {
            base.Awake();
            // The legacy emitter stays silent until TurnOff sends one burst with Emit.
            effect.GetComponent<ParticleEmitter>().emit = false;

            _incidentLights = new List<LightRay>();
            _incidentLightsImpactOrientations = new List<GridItemOrientation>();
            _inputLights = new List<LightRay>();
            _outputLights = new List<LightRay>();
        }

        protected override void Update() {
            base.Update();
            // Stops the incompatible particle on any frame when no input is held.
            if (_inputLights.Count == 0) {
                StopIncompatibleParticle();
            }
        }


        public override void OnLightEnter(LightRay lightRay) {
            if (this.SetInput(lightRay)) {
                this.SetOutput(lightRay);
            }
        }

        /// <summary>
        /// Add an input light to the wall unless an input with the same orientation exists.
        /// If the input is not added, return false.
        /// </summary>
        public bool SetInput(LightRay lightRay) {
            // Duplicates are matched by orientation only; here Emit runs before the input is
            // stored.
            foreach (var lr in _inputLights) {
                if (lr.data.orientation == lightRay.data.orientation) {
                    return false;
                }
            }

            lightRay.Emit();
            _inputLights.Add(lightRay);
            return true;
        }

        public void SetOutput(LightRay inputLight) {
            // Unlike LightCore, the old downstream path is cleared before the new output is
            // checked out.
            if (inputLight.NextLightRay != null) {
                this.DeactivateLightPath(inputLight);
            }

            var clone = LightPool.Instance.CheckoutLightRay().gameObject;
            clone.transform.parent = transform;
            clone.transform.localPosition = Vector3.zero;
            var cloneOutput = clone.GetComponent<LightRay>();

            _outputLights.Add(cloneOutput);
            cloneOutput.data = inputLight.data.Clone();
            cloneOutput.Initialize();

            // A standing wall creates and links the output but does not emit it, and shows the
            // incompatible particle.
            if (_isOn) {
                PlayIncompatibleParticle();
            }
            else {
                cloneOutput.Emit();
            }
            // DeActivate(outputLight) relies on this link to find the feeding input.
            inputLight.NextLightRay = cloneOutput;
        }



        /// <summary>
        /// All of the child class should override the function for defining its 
        /// own reaction behavior
        /// </summary>
        /// <param name="inputDirection">Relative input direction with respect to the object</param>
        /// <param name="inputColor">Input photon color</param>
        /// <param name="outputDirs">Output directions</param>
        /// <param name="outputColor">Output color</param>
        public override void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor) {
            // Whatever the direction, color or inUse flag, the wall reports a single None, so path
            // prediction treats it as blocking.
            outputDirs = new LightPathDirection[] { LightPathDirection.None };
            outputColor = inputColor;
        }

        /// <summary>
        /// Sets _isOn false, so later inputs emit at once, and releases the effect burst.
        /// </summary>
        public void TurnOff() {
            _isOn = false;
            effect.GetComponent<ParticleEmitter>().Emit();
            // Outputs created while the wall stood were held back; emitting them here lets their
            // beams continue.
            foreach (LightRay l in _outputLights) {
                l.Emit();
            }
            SoundManager.Instance.PlaySFX(GameAudio.Instance.wall_collapsed);

            _incidentLights.Clear();
            _incidentLightsImpactOrientations.Clear();
            StopActivateParticle();
            StopIncompatibleParticle();
            PlayActivationAnimation(1);
        }

        /// <summary>
        /// Raising the wall does not just hide outputs. It returns them to the pool and unlinks
        /// every input, so each beam must call OnLightEnter again to be handled.
        /// </summary>
        public void TurnOn() {
            _isOn = true;
            SoundManager.Instance.PlaySFX(GameAudio.Instance.wall_erected);

            if (_outputLights.Count > 0) {
                foreach (var lightRay in _outputLights) {
                    this.DeactivateLightPath(lightRay);
                    LightPool.Instance.ReturnLightRay(lightRay);
                }

                // The input lists are cleared only after the loops, since changing a list inside
                // its own foreach would throw.
                foreach (LightRay lightRay in _inputLights) {
                    lightRay.NextLightRay = null;
                }
                _inputLights.Clear();
                _outputLights.Clear();
            }

            _incidentLights.Clear();
            _incidentLightsImpactOrientations.Clear();
            PlayActivateParticle();
            PlayActivationAnimation(-1);
        }

        /// <summary>
        /// The material is indexed by photon type, so wallMaterials needs an entry for each type
        /// that is passed in.
        /// </summary>
        public void SetWallType(PhotonType type) {
            GetComponent<Renderer>().material = wallMaterials[(int)type];
        }

        /// <summary>
        /// Orders walls by ascending id, the same rule LightSwitch uses.
        /// </summary>
        public int CompareTo(LightWall other) {
            if (this.id < other.id)
                return -1;
            else if (this.id == other.id)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Same teardown as LightCore.DeActivate, but it always stops the incompatible particle,
        /// even when there are no outputs to remove.
        /// </summary>
        public override void DeActivate(LightRay outputLight = null) {
            if (_outputLights.Count > 0) {
                if (outputLight) {
                    for (int i = 0; i < _inputLights.Count; i++) {
                        LightRay inputLight = _inputLights[i];
                        if (inputLight.NextLightRay.Equals(outputLight)) {
                            inputLight.NextLightRay = null;
                            _inputLights.RemoveAt(i);
                            break;
                        }
                    }
                    _outputLights.Remove(outputLight);
                    DeactivateLightPath(outputLight);
                    LightPool.Instance.ReturnLightRay(outputLight);
                }
                else {
                    foreach (LightRay lightRay in _inputLights) {
                        lightRay.NextLightRay = null;
                    }
                    foreach (var lightRay in _outputLights) {
                        this.DeactivateLightPath(lightRay);
                        LightPool.Instance.ReturnLightRay(lightRay);
                    }
                    _inputLights.Clear();
                    _outputLights.Clear();
                }
            }
            StopIncompatibleParticle();
        }
    }
}

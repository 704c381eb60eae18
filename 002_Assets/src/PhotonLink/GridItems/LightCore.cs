/*
 * Receives light rays through OnLightEnter and keeps at most one input per orientation. For each
 * accepted input it checks out a pooled LightRay as a child, gives it a Clone of the input data,
 * and links it as that input's NextLightRay. The output is emitted only when the input's photon
 * type equals activationPhotonType; a matching input also turns the core on, while any other color
 * plays the incompatible particle instead. Update turns the core off once no matching input
 * remains, and resets all links through DeActivate once no inputs remain. GetOutputInformation
 * predicts the outgoing direction without changing any state.
 */
using UnityEngine;
using StemFramework.Sound;
using System;
using System.Collections.Generic;
using PhotonLink.Data;

namespace PhotonLink.GridItems {
    /// <summary>
    /// Light core is a light sink and a light source.
    /// </summary>
    class LightCore : LightActuator {
        /// <summary>
        /// Besides gating activation, this value is cast to int to index onMaterials, offMaterials
        /// and the core sound array, so each of those needs an entry at that index.
        /// </summary>
        public PhotonType activationPhotonType;
        public Material[] onMaterials;
        public Material[] offMaterials;

        /// <summary>
        /// The lists must exist before any light arrives. IsOn starts false so that the first
        /// matching input runs the whole TurnOn sequence.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            IsOn = false;
            _inputLights = new List<LightRay>();
            _outputLights = new List<LightRay>();
            Type = LightActuatorType.Core;
        }

        protected override void Update() {
            base.Update();
            if (IsOn) {
                // A single input of the activation type is enough to keep the core on; other
                // colors do not count.
                bool activationLightMissing = true;
                foreach (var lr in _inputLights) {
                    if (lr.data.photonType == activationPhotonType) {
                        activationLightMissing = false;
                        break;
                    }
                }

                if (activationLightMissing) {
                    TurnOff();
                }
            }

            // Runs every frame; once the outputs are gone, DeActivate(null) finds none and does
            // nothing.
            if (_inputLights.Count == 0) {
                StopIncompatibleParticle();
                DeActivate(null);
            }
        }

        /// <summary>
        /// Only an accepted input gets an output, so a ray repeating an existing orientation is
        /// ignored entirely.
        /// </summary>
        public override void OnLightEnter(LightRay lightRay) {
            if (SetInput(lightRay)) {
                SetOutput(lightRay);
            }
        }

        /// <summary>
        /// Add an input light to the core unless an input with the same orientation exists.
        /// If the input is not added, return false.
        /// </summary>
        protected override bool SetInput(LightRay lightRay) {
            // Orientation alone decides a duplicate, so a second ray with the same orientation is
            // rejected even when its color differs.
            foreach (var lr in _inputLights) {
                if (lr.data.orientation == lightRay.data.orientation) {
                    return false;
                }
            }
            _inputLights.Add(lightRay);
            // Emit is called on the accepted input before SetOutput builds its output.
            lightRay.Emit();
            return true;
        }

        /// <summary>
        /// Set output from current input light.
        /// Should check the color of the input light, and determine if the core is activated.
        /// </summary>
        protected override void SetOutput(LightRay inputLight) {
            // The !IsOn test skips TurnOn when the core is already lit by another matching input.
            if (inputLight.data.photonType == activationPhotonType && !IsOn) {
                TurnOn();
            }
            // The pooled ray is parented to the core at local origin, so the output starts from
            // the core's center.
            var clone = LightPool.Instance.CheckoutLightRay().gameObject;
            clone.transform.parent = transform;
            clone.transform.localPosition = Vector3.zero;
            var cloneOutput = clone.GetComponent<LightRay>();

            _outputLights.Add(cloneOutput);
            // The data is assigned before Initialize so that Initialize sees the copied input
            // data.
            cloneOutput.data = inputLight.data.Clone();
            cloneOutput.Initialize();

            // If the input already leads somewhere, that old path is passed to DeactivateLightPath
            // before the link is replaced.
            if (inputLight.NextLightRay != null) {
                this.DeactivateLightPath(inputLight);
            }

            // DeActivate(outputLight) later finds this input again by comparing its NextLightRay
            // with the output.
            inputLight.NextLightRay = cloneOutput;

            // A wrong-colored input still gets a linked output, but it is never emitted. For
            // example, a core whose activation type differs from the incoming ray keeps a silent
            // output and shows the incompatible particle.
            if (inputLight.data.photonType == activationPhotonType)  {
                cloneOutput.Emit();
            }
            else {
                PlayIncompatibleParticle();
            }
        }

        /// <summary>
        /// Return information on which direction and which color of light beam to output.
        /// </summary>
        /// <param name="inputDirection">Relative input direction with respect to the object</param>
        /// <param name="inputColor">Input photon color</param>
        /// <param name="outputDirs">Output directions</param>
        /// <param name="outputColor">Output color</param>
        public override void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor) {
            // The default of a single None means the beam stops here; the inUse case returns it
            // unchanged.
            outputDirs = new LightPathDirection[1] { LightPathDirection.None };
            outputColor = inputColor;
            if (inUse) { // The core is treated like a wall
                return; // Leave default value (single LightPathDirection.None)
            }
            // A matching color passes straight through, so input North gives output North. Any
            // other color, or a direction outside the four compass points, gives None.
            if (inputColor == activationPhotonType) {
                switch (inputDirection) {
                    case LightPathDirection.North:
                        outputDirs[0] = LightPathDirection.North;
                        break;
                    case LightPathDirection.East:
                        outputDirs[0] = LightPathDirection.East;
                        break;
                    case LightPathDirection.South:
                        outputDirs[0] = LightPathDirection.South;
                        break;
                    case LightPathDirection.West:
                        outputDirs[0] = LightPathDirection.West;
                        break;
                    default:
                        outputDirs[0] = LightPathDirection.None;
                        break;
                }
            }
            else {
                outputDirs[0] = LightPathDirection.None;
            }
        }

        /// <summary>
        /// The guard makes repeated calls harmless; IsOn is set before base.TurnOn runs.
        /// </summary>
        public override void TurnOn() {
            if (IsOn)
                return;

            IsOn = true;
            base.TurnOn();

            // GetComponentsInChildren also returns this object's own renderer. Renderers on
            // objects holding a ParticleSystem are skipped so the particle visuals keep their own
            // materials.
            GetComponent<Renderer>().material = onMaterials[(int)activationPhotonType];
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            foreach (Renderer rd in renderers) {
                if (rd.gameObject.GetComponent<ParticleSystem>() == null) {
                    rd.material = onMaterials[(int)activationPhotonType];
                }
            }

            PlayActivateParticle();
            StopIncompatibleParticle();

            this.PlayActivationAnimation(1);

            SoundManager.Instance.PlaySFX(GameAudio.Instance.core[(int)this.activationPhotonType]);
            // BeamBot is asked to check its exit reaction each time a core actually turns on.
            BeamBot.Instance.CheckForExitReaction();
        }

        /// <summary>
        /// base.TurnOff runs before the guard, so it runs even when the core is already off; the
        /// rest runs only on a real on-to-off change.
        /// </summary>
        public override void TurnOff() {
            base.TurnOff();

            if (!IsOn)
                return;

            IsOn = false;

            GetComponent<Renderer>().material = offMaterials[(int)activationPhotonType];
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            foreach (Renderer rd in renderers) {
                if (rd.gameObject.GetComponent<ParticleSystem>() == null) {
                    rd.material = offMaterials[(int)activationPhotonType];
                }
            }

            // Plays the animation with -1, the counterpart of the 1 used in TurnOn.
            this.PlayActivationAnimation(-1);

            StopIncompatibleParticle();
            StopActivateParticle();
        }

        /// <summary>
        /// Sets Activated to false, restores the off materials and stops the activate particle. It
        /// does not change IsOn, call base.TurnOff, animate or play sound.
        /// </summary>
        public void TurnOffImmediate() {
            Activated = false;

            GetComponent<Renderer>().material = offMaterials[(int)activationPhotonType];
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            foreach (Renderer rd in renderers) {
                if (rd.gameObject.GetComponent<ParticleSystem>() == null) {
                    rd.material = offMaterials[(int)activationPhotonType];
                }
            }
            StopActivateParticle();
        }

        /// <summary>
        /// Call this function after the reactions involved with this grid item is deactivated.
        /// It resets the state of this game object.
        /// If output is specified, just destroy the corresponding output light.
        /// </summary>
        public override void DeActivate(LightRay outputLight = null) {
            // With no outputs the call does nothing, whatever outputLight is.
            if (_outputLights.Count > 0) {
                if (outputLight) {
                    // Finds the input that feeds this output, unlinks it and drops it. A later ray
                    // with that orientation can then be accepted again.
                    for (int i = 0; i < _inputLights.Count; i++) {
                        LightRay inputLight = _inputLights[i];
                        if (inputLight.NextLightRay.Equals(outputLight)) {
                            inputLight.NextLightRay = null;
                            _inputLights.RemoveAt(i);
                            break;
                        }
                    }
                    _outputLights.Remove(outputLight);
                    // The output is taken out of the list first, then its downstream path is
                    // deactivated, then it goes back to the pool.
                    DeactivateLightPath(outputLight);
                    LightPool.Instance.ReturnLightRay(outputLight);
                }
                else {
                    // The inputs are unlinked first, then every output is torn down and pooled.
                    foreach (LightRay lightRay in _inputLights) {
                        lightRay.NextLightRay = null;
                    }
                    foreach (var lightRay in _outputLights) {
                        this.DeactivateLightPath(lightRay);
                        LightPool.Instance.ReturnLightRay(lightRay);
                    }
                    // The lists are cleared only after the loops, because removing items inside a
                    // foreach over the same list would throw.
                    _inputLights.Clear();
                    _outputLights.Clear();
                }
            }
        }

        private List<LightRay> _inputLights = null;
        private List<LightRay> _outputLights = null;
    }
}

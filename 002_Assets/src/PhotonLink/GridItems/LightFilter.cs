using System.Collections.Generic;

using UnityEngine;

using PhotonLink.Data;

namespace PhotonLink.GridItems
{
    /// <summary>
    /// Represents a grid item when set on the game board as a light filter.
    /// </summary>
    class LightFilter : LightModifier
    {
        // LightFilter Touched Callback
        public delegate void LightFilterTouchedCallback();

        // Color material.
        public Material[] colorFilterMaterials;

        // Light filter color type.
        private PhotonType _colorType = PhotonType.White;

        // Input and output lights.
        private List<LightRay> _inputLights = null;
        /// <summary>
        /// Each accepted input has exactly one output at the same time as it, linked through its
        /// NextLightRay.
        /// </summary>
        private List<LightRay> _outputLights = null;

        // Optimization stuff for filter.
        private LightRay _targetInputLight = null;

        // Sound cue data
        private float[] _colorFrequencyTones = { 1.0f, 1.0f, 1.25f, 1.5f, 1.75f, 2.0f, 2.25f };

        // LightFilter Touched callback
        private LightFilterTouchedCallback _lightFilterTouchedCallback = null;
        
        /// <summary>
        /// Gets and sets the color type of the light filter.
        /// </summary>
        public PhotonType ColorType
        {
            get
            {
                return _colorType;
            }
            set
            {
                _colorType = value;
                // The material swaps as soon as the value is set, indexed by photon type, so
                // colorFilterMaterials needs an entry for every type assigned.
                GetComponent<Renderer>().material = colorFilterMaterials[(int)_colorType];
            }
        }

        /// <summary>
        /// Called before Start().  See Order of Execution for further information.
        /// </summary>
        protected override void Awake()
        {
            // Counts live filters in the inventory. OnDestroy decrements the same slot.
            PlayerInventory.Instance.modifierUsageCount[(int)LightModifierType.LightFilter]++;

            // ColorType needs the Renderer to be present already. Data.type is set only after
            // base.Awake, because base.Awake replaces Data with a new LightModifierData.
            ColorType = PhotonType.Red;
            Activated = false;
            _inputLights = new List<LightRay>();
            _outputLights = new List<LightRay>();

            base.Awake();

            Data.type = LightModifierType.LightFilter;
        }

        /// <summary>
        /// Should only call by game levelBuilder datamanager.
        /// </summary>
        public override void OnTouched()
        {
            base.OnTouched();
        
            if (_lightFilterTouchedCallback != null)
                _lightFilterTouchedCallback();
        }

        /// <summary>
        /// Called when the light emits an input ray to the grid item.
        /// </summary>
        /// <param name="lightRay">The input light ray object</param>
        public override void OnLightEnter(LightRay lightRay)
        {
            // Activated is set for any accepted input, even one the filter then blocks.
            if (SetInput(lightRay))
            {
                Activated = true;
                SetOutput(lightRay);
            }
        }

        public override void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor)
        {
            outputDirs = new LightPathDirection[1];

            // White or same-colored light passes straight through, recolored to the filter color.
            // A Red filter turns White into Red, passes Red, and returns None for any other color.
            // While in use, every input returns None.
            if (inUse || (inputColor != PhotonType.White && inputColor != _colorType))
            {
                outputDirs[0] = LightPathDirection.None;
                outputColor = inputColor;
            }
            else
            {
                switch (inputDirection)
                {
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

                outputColor = _colorType;
            }
        }

        /// <summary>
        /// Sets the input of the light filter.
        /// </summary>
        /// <param name="lightRay">The input light ray object.</param>
        /// <returns>True if a input is successfully set.</returns>
        protected override bool SetInput(LightRay lightRay)
        {
            // Inputs are keyed by orientation, so a duplicate orientation is rejected and gets no
            // output.
            foreach (LightRay lr in _inputLights)
            {
                // Check if this light ray was already hitting us
                if (lr.data.orientation == lightRay.data.orientation)
                    return false;
            }

            _inputLights.Add(lightRay);
            lightRay.Emit();
            return true;
        }

        /// <summary>
        /// Sets the output of the light filter
        /// </summary>
        /// <param name="inputLight">The input light ray object.</param>
        protected override void SetOutput(LightRay inputLight)
        {
            //Create an output of the same color, then set filter on that output.
            GameObject oLightObj = LightPool.Instance.CheckoutLightRay().gameObject;
            oLightObj.transform.parent = transform;
            oLightObj.transform.localPosition = Vector3.zero;

            LightRay outputLight = oLightObj.GetComponent<LightRay>();
            _outputLights.Add(outputLight);

            outputLight.data = inputLight.data.Clone();
            outputLight.Initialize();

            // If the input was already linked to a ray, that path is deactivated before it is
            // relinked.
            if (inputLight.NextLightRay != null)
            {
                DeactivateLightPath(inputLight);
            }

            inputLight.NextLightRay = outputLight;
            // Filter decides whether this output is recolored and emitted. An output that is not
            // emitted still counts toward Activated.
            Filter(inputLight, outputLight);
        }

        /// <summary>
        /// Sets the color type of the filter.
        /// </summary>
        /// <param name="colorType">The color type to set.</param>
        public void SetFilterType(PhotonType colorType)
        {
            // Changing color drops every input and output, so no beam keeps passing under the old
            // color.
            ColorType = colorType;
            AchievementManager.Instance.LightModifierAchievement(gameObject);
            DeActivate();
        }

        /// <summary>
        /// Set the LightFilterTouch callback
        /// </summary>
        /// <param name="callback">The callback to invoke when the filter is touched.</param>
        public void SetLightFilterTouchedCallback(LightFilterTouchedCallback callback)
        {
            _lightFilterTouchedCallback = callback;
        }

        /// <summary>
        /// Filter the inputLight to an outputLight.
        /// </summary>
        /// <param name="inputLight">LightRay to filter.</param>
        /// <param name="outputLight">Output LightRay</param>
        private void Filter(LightRay inputLight, LightRay outputLight)
        {
            // Only one input is emitted at a time. The first compatible input becomes the target.
            // Later compatible inputs keep an output that is not emitted, and no particle plays
            // for them, until the target is removed.
            if ((inputLight.data.photonType == PhotonType.White || inputLight.data.photonType == ColorType) && _targetInputLight == null)
            {
                // Play sound cue
                BeamBot.Instance.PlayColorAssociatedClip(_colorType);

                // The color is changed before Initialize, so the reset ray carries the filter
                // color.
                outputLight.data.photonType = ColorType;
                outputLight.Initialize();
                outputLight.Emit();
                PlayActivateParticle();
                PlayActivationAnimation(1);
                _targetInputLight = inputLight;
            }
            else if (inputLight.data.photonType != PhotonType.White && inputLight.data.photonType != ColorType)
            {
                PlayIncompatibleParticle();
            }
        }

        /// <summary>
        /// Deactivate the grid item.
        /// </summary>
        /// <param name="outputLight">The outgoing light ray object.</param>
        public override void DeActivate(LightRay outputLight = null)
        {
            if (_outputLights.Count > 0)
            {
                if (outputLight)
                {
                    // Only the first input linked to this output is removed. If it was the target,
                    // the target is cleared.
                    for (int i = 0; i < _inputLights.Count; i++)
                    {
                        LightRay lr = _inputLights[i];
                        if (lr.NextLightRay.Equals(outputLight))
                        {
                            lr.NextLightRay = null;
                            if (lr.Equals(_targetInputLight))
                                _targetInputLight = null;
                            _inputLights.RemoveAt(i);
                            break;
                        }
                    }

                    _outputLights.Remove(outputLight);
                    DeactivateLightPath(outputLight);
                    LightPool.Instance.ReturnLightRay(outputLight);
                    // Filter is rerun on the inputs that remain linked, so another compatible
                    // input can take over as target.
                    DetermineLightToFilter();
                    base.DeActivate();
                }
                else
                {
                    foreach (LightRay lr in _inputLights)
                    {
                        lr.NextLightRay = null;
                    }
                    foreach (LightRay lr in _outputLights)
                    {
                        DeactivateLightPath(lr);
                        LightPool.Instance.ReturnLightRay(lr);
                    }

                    _targetInputLight = null;
                    _inputLights.Clear();
                    _outputLights.Clear();
                    base.DeActivate();
                }
            }

            // Activated ends up true exactly when some output remains, including when no outputs
            // existed.
            Activated = _outputLights.Count > 0;
        }

        /// <summary>
        /// Called when the grid item is picked by the player.
        /// </summary>
        public override void OnPicked()
        {
            // The tile is freed first. Then inputs are unlinked, outputs are returned to the pool,
            // and each input is re-emitted onto the empty tile.
            GetComponent<Collider>().enabled = false;
            transform.parent.GetComponent<GridTile>().Vacant = true;
            transform.parent.GetComponent<GridTile>().GridItem = null;

            foreach (LightRay lr in _inputLights)
            {
                lr.NextLightRay = null;
            }
            foreach (LightRay lr in _outputLights)
            {
                DeactivateLightPath(lr);
                LightPool.Instance.ReturnLightRay(lr);
            }
            foreach (LightRay lr in _inputLights)
            {
                lr.Emit();
            }

            _targetInputLight = null;
            _inputLights.Clear();
            _outputLights.Clear();
        }

        /// <summary>
        /// Gets the filter to filter each input LightRay that still has an output.
        /// </summary>
        private void DetermineLightToFilter()
        {
            foreach (LightRay lr in _inputLights)
            {
                if (lr.NextLightRay != null)
                {
                    Filter(lr, lr.NextLightRay);
                }
            }
        }

        /// <summary>
        /// Gets the target input LightRay which has been chosen as the light to make active.
        /// </summary>
        /// <returns>The LightRay which is being targeted.</returns>
        public LightRay GetTargetInputLight()
        {
            // Default to the first incoming light if the target is null.
            if (_targetInputLight == null && _inputLights.Count > 0)
            {
                // This falls back to the first input but does not store it as the target.
                return _inputLights[0];
            }

            return _targetInputLight;
        }

        /// <summary>
        /// Light filter On destroy.
        /// </summary>
        protected override void OnDestroy()
        {
            // Pairs with the increment in Awake.
            PlayerInventory.Instance.modifierUsageCount[(int)LightModifierType.LightFilter]--;

            base.OnDestroy();
        }
    }
}

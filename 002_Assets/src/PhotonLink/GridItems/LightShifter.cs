using System;
using System.Collections.Generic;
using UnityEngine;
using System.ComponentModel;
using System.Reflection;
using PhotonLink.Data;

namespace PhotonLink.GridItems
{
    /// <summary>
    /// Shifts the color of the photon path either up or down.
    /// </summary>
    class LightShifter : LightModifier
    {
        // LightShifter Touched Callback
        public delegate void LightShifterTouchedCallback();

        // Materials for shifting up and down.
        public Material shiftUpMaterial;
        public Material shiftDownMaterial;

        // Photon shift direction.
        private LightShiftDirection _shiftDirection = LightShiftDirection.Up;

        // Input and output lights.
        private List<LightRay> _inputLights = null;
        private List<LightRay> _outputLights = null;

        // Optimization stuff for shifting.
        private LightRay _targetInputLight = null;

        // Sound cue data
        private float[] _colorFrequencyTones = { 1.0f, 1.0f, 1.25f, 1.5f, 1.75f, 2.0f, 2.25f };

        // LightShifter Touched callback
        private LightShifterTouchedCallback _lightShifterTouchedCallback = null;

        /// <summary>
        /// Gets and sets the light shift direction.
        /// </summary>
        public LightShiftDirection ShiftDirection
        {
            get
            {
                return _shiftDirection;
            }
            set
            {
                _shiftDirection = value;
                switch (_shiftDirection)
                {
                    case LightShiftDirection.Up:
                        GetComponent<Renderer>().material = shiftUpMaterial;
                        break;
                    case LightShiftDirection.Down:
                        GetComponent<Renderer>().material = shiftDownMaterial;
                        break;
                }
            }
        }

        /// <summary>
        /// Called before Start(). See Order of Execution for further information.
        /// </summary>
        protected override void Awake()
        {
            // This count is raised in Awake and lowered in OnDestroy, so the two must stay paired.
            PlayerInventory.Instance.modifierUsageCount[(int)LightModifierType.LightShifter]++;

            Activated = false;
            // The setter also swaps the renderer material, so shiftUpMaterial has to be assigned
            // before Awake runs.
            ShiftDirection = LightShiftDirection.Up;
            _inputLights = new List<LightRay>();
            _outputLights = new List<LightRay>();

            // The lists are created before base.Awake, and Data.type is written only after
            // base.Awake returns.
            base.Awake();

            Data.type = LightModifierType.LightShifter;
        }

        /// <summary>
        /// Should only call by game levelBuilder datamanager.
        /// </summary>
        public override void OnTouched()
        {
            base.OnTouched();
        
            if (_lightShifterTouchedCallback != null)
                _lightShifterTouchedCallback();
        }

        /// <summary>
        /// Called when the player changes the shift direction of the light.
        /// </summary>
        /// <param name="direction">The new shift direction.</param>
        public void SetShiftDirection(LightShiftDirection direction)
        {
            ShiftDirection = direction;
            AchievementManager.Instance.LightModifierAchievement(gameObject);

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
        }

        /// <summary>
        /// Called when the light emits an input ray to the grid item.
        /// </summary>
        /// <param name="lightRay">The input light ray object</param>
        public override void OnLightEnter(LightRay lightRay)
        {
            if (SetInput(lightRay))
            {
                Activated = true;
                SetOutput(lightRay);
            }
        }

        public override void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor)
        {
            outputDirs = new LightPathDirection[1];

            // No output when the ray is already in use, is White, or would leave the shiftable
            // range. Down from Red and Up from Violet are the two ends.
            if (inUse ||
                inputColor == PhotonType.White ||
                (_shiftDirection == LightShiftDirection.Down && inputColor == PhotonType.Red) ||
                (_shiftDirection == LightShiftDirection.Up && inputColor == PhotonType.Violet))
            {
                outputDirs[0] = LightPathDirection.None;
                outputColor = inputColor;
            }
            else
            {
                // The direction passes straight through unchanged; only the color changes.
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

                if (_shiftDirection == LightShiftDirection.Down)
                {
                    // The color steps by one enum value, so this relies on PhotonType being
                    // declared in shift order.
                    outputColor = inputColor - 1;
                }
                else
                {
                    outputColor = inputColor + 1;
                }
            }
        }

        /// <summary>
        /// Sets the input of the grid item.
        /// </summary>
        /// <param name="lightRay">The input light ray object.</param>
        /// <returns>True if a input is successfully set.</returns>
        protected override bool SetInput(LightRay lightRay)
        {
            // A second ray with the same orientation is rejected. OnLightEnter then does nothing,
            // so Activated and the outputs are untouched.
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
        /// Sets the output of the grid item
        /// </summary>
        /// <param name="inputLight">The input light ray object.</param>
        protected override void SetOutput(LightRay inputLight)
        {
            //Create an output of the same color, then set shifter on that output
            GameObject oLightObj = LightPool.Instance.CheckoutLightRay().gameObject;
            // The output ray starts at the shifter's own position, as a child of the shifter.
            oLightObj.transform.parent = transform;
            oLightObj.transform.localPosition = Vector3.zero;

            LightRay outputLight = oLightObj.GetComponent<LightRay>();
            _outputLights.Add(outputLight);

            outputLight.data = inputLight.data.Clone();
            outputLight.Initialize();

            // Any path this input already fed is torn down before it is relinked, so the old
            // output does not stay lit.
            if (inputLight.NextLightRay != null)
            {
                DeactivateLightPath(inputLight);
            }

            inputLight.NextLightRay = outputLight;
            Shift(inputLight, outputLight);
        }

        /// <summary>
        /// Shifts the inputLight to an outputLight.
        /// </summary>
        /// <param name="inputLight">LightRay to shift.</param>
        /// <param name="outputLight">Output LightRay</param>
        private void Shift(LightRay inputLight, LightRay outputLight)
        {
            // Only one input can drive the shifter at a time. A different input gets the
            // incompatible effect, and its output stays checked out but never emits.
            if (_targetInputLight != null && inputLight.Equals(_targetInputLight) == false)
            {
                PlayIncompatibleParticle();
                return;
            }

            // The shift is clamped to the range 1 to numValues - 1. Example: Up from numValues - 1
            // clamps back to numValues - 1 and does not emit. Down from 1 gives 0, which clamps
            // back to 1 and does not emit.
            int numValues = Enum.GetNames(typeof(PhotonType)).Length;
            bool shouldLightEmit = true;
            int newValue = (int)inputLight.data.photonType;
            
            if (newValue != (int)PhotonType.White)
            {
                switch (_shiftDirection)
                {
                    case LightShiftDirection.Up:
                        newValue += 1;
                        if (newValue >= numValues)
                        {
                            newValue = numValues - 1;
                            shouldLightEmit = false;
                        }
                        break;
                    case LightShiftDirection.Down:
                        newValue -= 1;
                        if (newValue <= 0)
                        {
                            newValue = 1;
                            shouldLightEmit = false;
                        }
                        break;
                }
            }
            else
            {
                shouldLightEmit = false;
            }

            // When the input is already the target, the output is not reset or re-emitted, so
            // repeated shifts of the same input leave it as it is.
            if (outputLight != null && inputLight.Equals(_targetInputLight) == false)
            {
                outputLight.Reset();
                DeactivateLightPath(outputLight);
                outputLight.data.photonType = (PhotonType)newValue;
                outputLight.Initialize();

                if (shouldLightEmit)
                {
                    outputLight.Emit();

                    // Play sound cue
                    BeamBot.Instance.PlayColorAssociatedClip((PhotonType)newValue);

                    PlayActivateParticle();
                    PlayActivationAnimation(1);
                    // An input becomes the target only after its output has actually emitted.
                    _targetInputLight = inputLight;
                }
            }

            if (!shouldLightEmit)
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
            // With no outputs this does nothing except recompute Activated.
            if (_outputLights.Count > 0)
            {
                if (outputLight)
                {
                    // Only the first input linked to this output is unlinked. The target is
                    // cleared if it was that input, so another input can take over.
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
                    // The remaining inputs are shifted again so that one of them can become the
                    // new target.
                    DetermineLightToShift();
                    base.DeActivate();
                }
                else
                {
                    // With no specific output given, every link is cut and every output ray goes
                    // back to the pool.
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

            Activated = _outputLights.Count > 0;
        }

        /// <summary>
        /// Called when the grid item is picked by the player.
        /// </summary>
        public override void OnPicked()
        {
            GetComponent<Collider>().enabled = false;
            transform.parent.GetComponent<GridTile>().Vacant = true;
            transform.parent.GetComponent<GridTile>().GridItem = null;

            // Links are cut and outputs are returned before the inputs re-emit, so the inputs
            // continue past the now vacant tile instead of into this shifter.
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
        /// Lights shifter on destroy.
        /// </summary>
        protected override void OnDestroy()
        {
            // This matches the increment in Awake.
            PlayerInventory.Instance.modifierUsageCount[(int)LightModifierType.LightShifter]--;

            base.OnDestroy();
        }

        /// <summary>
        /// Gets the color type of the light coming into this shifter.
        /// </summary>
        /// <returns>The color type.</returns>
        public PhotonType GetInputColor()
        {
            // Only the first input counts. With no input the result is White, the same as for a
            // White input.
            if (_inputLights.Count > 0)
            {
                if (_inputLights[0].data.photonType != PhotonType.White)
                {
                    return _inputLights[0].data.photonType;
                }
            }

            return PhotonType.White;
        }

        /// <summary>
        /// Gets the LightRay being inputted into this shifter.
        /// </summary>
        /// <returns>The first LightRay in the list.</returns>
        public LightRay GetInputLightRay()
        {
            // Returns null when nothing is feeding the shifter.
            if (_inputLights.Count > 0)
            {
                return _inputLights[0];
            }

            return null;
        }

        /// <summary>
        /// Gets the shifter to shift each input LightRay that still has an output.
        /// </summary>
        private void DetermineLightToShift()
        {
            foreach (LightRay lr in _inputLights)
            {
                if (lr.NextLightRay != null)
                {
                    Shift(lr, lr.NextLightRay);
                }
            }
        }

        /// <summary>
        /// Set the LightShifterTouch callback
        /// </summary>
        /// <param name="callback">The callback to invoke when the shifter is touched.</param>
        public void SetLightShifterTouchedCallback(LightShifterTouchedCallback callback)
        {
            _lightShifterTouchedCallback = callback;
        }

        /// <summary>
        /// Gets the string description of an enum.
        /// </summary>
        /// <param name="value">The Enum</param>
        /// <returns>Returns the description if set otherwise returns the toString result.</returns>
        public static string ShiftDirectionToString(Enum value)
        {
            // Works for any enum, not only LightShiftDirection. A value without a Description
            // falls back to its ToString name.
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(
                typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
    }
}

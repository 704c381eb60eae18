/*
 * Implements a single-mirror light modifier that turns an incoming ray by a quarter turn,
 * depending on the prism's own orientation, and sends a pooled output ray out in the new
 * direction. OnLightEnter runs SetInput, which accepts at most one ray per incoming orientation,
 * then SetOutput, which checks a ray out of LightPool, links it as the input's NextLightRay and
 * passes both to Reflect. _inputLights and _outputLights hold the live input/output pairs.
 * Rotating, picking up or a no-argument DeActivate unlink every input and return every output to
 * the pool, while DeActivate with an output ray releases only that one pair. GetOutputInformation
 * answers the same turning question in compass directions without touching any rays.
 */
using PhotonLink.Data;
using StemFramework.Analytics;
using System.Collections.Generic;
using UnityEngine;

namespace PhotonLink.GridItems
{
    internal class ReflectivePrism : LightModifier
    {
        /// <summary>
        /// Rays that have entered this prism; each accepted ray has its NextLightRay pointed at the
        /// output created for it.
        /// </summary>
        private List<LightRay> _inputLights = null;
        /// <summary>
        /// Rays checked out of LightPool for this prism; they are handed back with ReturnLightRay
        /// when the prism is rotated, picked up or deactivated.
        /// </summary>
        private List<LightRay> _outputLights = null;

        protected override void Awake()
        {
            // Counts live reflectors in the player inventory; OnDestroy decrements the same slot,
            // so each instance adds one while it exists.
            PlayerInventory.Instance.modifierUsageCount[(int)LightModifierType.Reflector]++;
            this.Activated = false;
            // New prisms start at Rot180, which by CalculateOutputLightOrientation turns input
            // Rot0 into Rot270 and input Rot90 into Rot180.
            SetInitialOrientation(GridItemOrientation.Rot180);
            _inputLights = new List<LightRay>();
            _outputLights = new List<LightRay>();
            base.Awake();
            this.Data.type = LightModifierType.Reflector;
        }

        protected override bool SetInput(LightRay lightRay)
        {
            // A second ray with the same orientation as one already accepted is rejected, so
            // repeated entries along an unchanged path do not stack duplicate outputs; a false
            // return makes OnLightEnter skip SetOutput.
            foreach (LightRay tmpLightRay in _inputLights)
            {
                if(tmpLightRay.data.orientation == lightRay.data.orientation)
                {
                    return false;
                }
            }
            // The ray is recorded before Emit so later teardown can find and unlink it.
            _inputLights.Add(lightRay);
            lightRay.Emit();
            return true;
        }

        protected override void SetOutput(LightRay inputLight)
        {
            // The output ray is parented to the prism at its local origin, so it starts where the
            // input meets the mirror.
            GameObject go = LightPool.Instance.CheckoutLightRay().gameObject;
            go.transform.parent = this.transform;
            go.transform.localPosition = Vector3.zero;
            LightRay lightRay = go.GetComponent<LightRay>();

            _outputLights.Add(lightRay);

            // The output starts from the input's data through Clone, and Reflect then applies the
            // new direction.
            lightRay.data = inputLight.data.Clone();
            lightRay.Initialize();

            // If this input already fed another ray, that downstream path is shut down first so
            // the input never drives two chains.
            if (inputLight.NextLightRay != null)
            {
                DeactivateLightPath(inputLight);
            }
            inputLight.NextLightRay = lightRay;

            // Reflect runs after the link is made; when the turn is impossible the output ray
            // stays linked and listed but is not emitted.
            Reflect(inputLight, lightRay);
        }

        public override void OnLightEnter(LightRay lightRay)
        {
            if (SetInput(lightRay))
            {
                // Activated is set only for an accepted input, so a duplicate orientation leaves
                // state untouched.
                this.Activated = true;
                SetOutput(lightRay);
            }
        }

        private void Reflect(LightRay inputLightRay, LightRay outputLightRay)
        {
            // A negative result means this prism orientation does not reflect the incoming
            // direction.
            int newOrientation = CalculateOutputLightOrientation(inputLightRay.data.orientation);
            if (newOrientation >= 0)
            {
                GridItemOrientation orientation = (GridItemOrientation)newOrientation;
                outputLightRay.SetOrientation(orientation);
                outputLightRay.Emit();

                PlayActivateParticle();
                PlayActivationAnimation(1);
            }
            else
            {
                // The output ray stays checked out here and is released only by a later teardown.
                PlayIncompatibleParticle();
            }
        }

        /// <summary>
        /// Returns the turned orientation or -1, stepping through the Rot0, Rot90, Rot180, Rot270
        /// cycle. When the prism is one step past the input (input Rot0, prism Rot90), the ray
        /// leaves along the prism's orientation, Rot90. When it is two steps past (input Rot0,
        /// prism Rot180), the ray leaves one step past the prism, Rot270. The other two prism
        /// orientations give -1.
        /// </summary>
        private int CalculateOutputLightOrientation(GridItemOrientation inputOrientation)
        {
            int retVal = -1;

            switch (inputOrientation)
            {
                case GridItemOrientation.Rot0:
                    if (this.Orientation == GridItemOrientation.Rot90)
                    {
                        retVal = (int)this.Orientation;
                    }
                    else if (this.Orientation == GridItemOrientation.Rot180)
                    {
                        retVal = (int)GridItemOrientation.Rot270;
                    }
                    break;
                case GridItemOrientation.Rot90:
                    if (this.Orientation == GridItemOrientation.Rot180)
                    {
                        retVal = (int)this.Orientation;
                    }
                    else if (this.Orientation == GridItemOrientation.Rot270)
                    {
                        retVal = (int)GridItemOrientation.Rot0;
                    }
                    break;
                case GridItemOrientation.Rot180:
                    if (this.Orientation == GridItemOrientation.Rot270)
                    {
                        retVal = (int)this.Orientation;
                    }
                    else if (this.Orientation == GridItemOrientation.Rot0)
                    {
                        retVal = (int)GridItemOrientation.Rot90;
                    }
                    break;
                case GridItemOrientation.Rot270:
                    if (this.Orientation == GridItemOrientation.Rot0)
                    {
                        retVal = (int)this.Orientation;
                    }
                    else if (this.Orientation == GridItemOrientation.Rot90)
                    {
                        retVal = (int)GridItemOrientation.Rot180;
                    }
                    break;
            }

            return retVal;
        }

        public override void OnTouched()
        {
            // Rotation comes first, and the rays already inside are dropped rather than reflected
            // again; emptying the lists lets a later OnLightEnter accept the same orientations
            // under the new rotation.
            this.SwitchOrientation();
            base.OnTouched();

            foreach (LightRay lightRay in _inputLights)
            {
                lightRay.NextLightRay = null;
            }

            foreach (LightRay lightRay in _outputLights)
            {
                DeactivateLightPath(lightRay);
                LightPool.Instance.ReturnLightRay(lightRay);
            }

            _inputLights.Clear();
            _outputLights.Clear();

            // Logs the new angle as the orientation's integer value times 90, with the prism name
            // and a "row, col" position string.
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierRotate(((int)this.Orientation * 90).ToString(), this.Data.name, (this.RowIndex + ", " + this.ColIndex)));
        }

        public override void DeActivate(LightRay outputLight = null)
        {
            // With no outputs there is nothing to release, and Activated simply ends false.
            if (_outputLights.Count > 0)
            {
                // Releases only the pair ending in outputLight: the input whose NextLightRay is
                // that ray is unlinked and dropped, then the output's downstream path is cleared
                // and the ray pooled.
                if (outputLight)
                {
                    for (int i = 0; i < _inputLights.Count; i++)
                    {
                        LightRay inputLightRay = _inputLights[i];
                        if (inputLightRay.NextLightRay.Equals(outputLight))
                        {
                            inputLightRay.NextLightRay = null;
                            _inputLights.RemoveAt(i);
                            break;
                        }
                    }
                    _outputLights.Remove(outputLight);
                    DeactivateLightPath(outputLight);
                    LightPool.Instance.ReturnLightRay(outputLight);
                    base.DeActivate();
                }
                else
                {
                    foreach (LightRay inputLightRay in _inputLights)
                    {
                        inputLightRay.NextLightRay = null;
                    }

                    foreach (LightRay lightRay in _outputLights)
                    {
                        DeactivateLightPath(lightRay);
                        LightPool.Instance.ReturnLightRay(lightRay);
                    }

                    _inputLights.Clear();
                    _outputLights.Clear();
                    base.DeActivate();
                }
            }

            // Stays true while other pairs remain. For example, with two inputs from different
            // orientations, releasing one output leaves one, so Activated stays true.
            this.Activated = _outputLights.Count > 0;
        }

        public override void OnPicked()
        {
            // Disabling the collider and clearing the parent tile detach the prism from its
            // GridTile; AddModifier enables the collider again when the prism is placed.
            this.GetComponent<Collider>().enabled = false;
            this.transform.parent.GetComponent<GridTile>().Vacant = true;
            this.transform.parent.GetComponent<GridTile>().GridItem = null;
            foreach (LightRay lightRay in _inputLights)
            {
                lightRay.NextLightRay = null;
            }
            foreach (LightRay lightRay in _outputLights)
            {
                DeactivateLightPath(lightRay);
                LightPool.Instance.ReturnLightRay(lightRay);
            }
            // Once outputs are pooled and links cleared, each former input is emitted again, now
            // with a null NextLightRay.
            foreach (LightRay lightRay in _inputLights)
            {
                lightRay.Emit();
            }
            _inputLights.Clear();
            _outputLights.Clear();
        }

        public override void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor)
        {
            outputDirs = new LightPathDirection[1];
            outputDirs[0] = LightPathDirection.None;
            outputColor = inputColor;
            switch (inputDirection)
            {
                case LightPathDirection.North:
                    if (Orientation == GridItemOrientation.Rot180)
                    {
                        outputDirs[0] = LightPathDirection.West;
                    }
                    if (Orientation == GridItemOrientation.Rot90)
                    {
                        outputDirs[0] = LightPathDirection.East;
                    }
                    break;
                case LightPathDirection.East:
                    if (Orientation == GridItemOrientation.Rot270)
                    {
                        outputDirs[0] = LightPathDirection.North;
                    }
                    if (Orientation == GridItemOrientation.Rot180)
                    {
                        outputDirs[0] = LightPathDirection.South;
                    }
                    break;
                case LightPathDirection.South:
                    if (Orientation == GridItemOrientation.Rot0)
                    {
                        outputDirs[0] = LightPathDirection.East;
                    }
                    if (Orientation == GridItemOrientation.Rot270)
                    {
                        outputDirs[0] = LightPathDirection.West;
                    }
                    break;
                case LightPathDirection.West:
                    if (Orientation == GridItemOrientation.Rot90)
                    {
                        outputDirs[0] = LightPathDirection.South;
                    }
                    if (Orientation == GridItemOrientation.Rot0)
                    {
                        outputDirs[0] = LightPathDirection.North;
                    }
                    break;
            }
        }

        protected override void OnDestroy()
        {
            // Balances the increment made in Awake.
            PlayerInventory.Instance.modifierUsageCount[(int)LightModifierType.Reflector]--;
            base.OnDestroy();
        }
    }
}

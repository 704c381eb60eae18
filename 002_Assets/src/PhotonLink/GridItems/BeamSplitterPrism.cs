/*
 * Handles a splitter tile that turns each accepted incoming ray into two perpendicular rays.
 * OnLightEnter registers the ray through SetInput. SetOutput then checks two rays out of
 * LightPool, copies the input's data into both, links the input to the first ray and records the
 * first-to-second pair in _outputLinks. BeamSplit aims and emits the pair only when the ray meets
 * the splitter head-on. GetOutputInformation answers the same geometry for path queries without
 * touching any ray. OnTouched, OnPicked and DeActivate undo this state, returning output rays to
 * the pool and clearing the three collections together.
 */
using System.Collections.Generic;

using UnityEngine;

using StemFramework.Analytics;
using PhotonLink.Data;


namespace PhotonLink.GridItems
{
	/// <summary>
	/// A BeamSplitter can only have one input and two outputs.
	/// </summary>
	internal class BeamSplitterPrism : LightModifier
	{
		private List<LightRay> _inputLights = null;				/*!< Holds the two input lights which generates two outputs*/
		private List<LightRay> _outputLights = null;			/*!< Holds the "final" output lights which reach the end*/
		/// <summary>
		/// Keyed by the output ray an input points to, which is the first of each pair, with the
		/// second ray as the value. DeActivate uses it to retire both halves of one split together.
		/// </summary>
		private Dictionary<LightRay, LightRay> _outputLinks = null;



		// No Start() because it's inherited



		protected override void Awake()
		{
			// Matched by the decrement in OnDestroy, so the count rises and falls once per
			// splitter object.
			PlayerInventory.Instance.modifierUsageCount[(int)LightModifierType.BeamSplitter]++;	// Correctly increment the usage count of BeamSplitters

			Activated = false;

			// Default orientation, under which only rays oriented Rot0 are split (see
			// CalculateOutputLightOrientations).
			SetInitialOrientation(GridItemOrientation.Rot180);

			// Allocate the light containers
			_inputLights = new List<LightRay>();
			_outputLights = new List<LightRay>();
			_outputLinks = new Dictionary<LightRay, LightRay>();

			base.Awake();

			Data.type = LightModifierType.BeamSplitter;
		}



		// No on enter event required as the input light does not change color then leave the splitter.
		public override void OnLightEnter(LightRay lightRay)
		{
			// A ray with the same orientation as one already accepted is refused, so it neither
			// activates the splitter nor gets new outputs.
			if (SetInput(lightRay))
			{
				Activated = true;
				SetOutput(lightRay);
			}
		}


		protected override bool SetInput(LightRay lightRay)
		{
			// Inputs are told apart by orientation, not identity: a second ray travelling the same
			// way is rejected.
			foreach (LightRay l in _inputLights)
				if (l.data.orientation == lightRay.data.orientation)
					return false;

			_inputLights.Add(lightRay);

			lightRay.Emit();				// So that we don't lose the tail part of the light decay due to setting Activated = false

			return true;
		}


		protected override void SetOutput(LightRay inputLight)
		{
			GameObject lightA = LightPool.Instance.CheckoutLightRay().gameObject;
			lightA.transform.parent = transform;
			lightA.transform.localPosition = Vector3.zero;

			GameObject lightB = LightPool.Instance.CheckoutLightRay().gameObject;
			lightB.transform.parent = transform;
			lightB.transform.localPosition = Vector3.zero;

			LightRay lightRayA = lightA.GetComponent<LightRay>();
			LightRay lightRayB = lightB.GetComponent<LightRay>();

			_outputLights.Add(lightRayA);
			_outputLights.Add(lightRayB);


			// Output rays keep the splitter's X and Z but are lifted to LightRay._PHOTON_Y after
			// their local position is zeroed.
			lightA.transform.position = new Vector3(lightA.transform.position.x, LightRay._PHOTON_Y, lightA.transform.position.z);
			lightB.transform.position = new Vector3(lightB.transform.position.x, LightRay._PHOTON_Y, lightB.transform.position.z);


			lightRayA.data = inputLight.data.Clone();
			lightRayB.data = inputLight.data.Clone();

			lightRayA.Initialize();
			lightRayB.Initialize();

			// If the input already fed a path, that old path is torn down before the input is
			// relinked to the new first output.
			if (inputLight.NextLightRay != null)
				DeactivateLightPath(inputLight);

			// Only the first ray is linked from the input; the second can be reached only through
			// _outputLinks.
			inputLight.NextLightRay = lightRayA;

			_outputLinks.Add(lightRayA, lightRayB);

			BeamSplit(inputLight, lightRayA, lightRayB);
		}



		/// <summary>
		/// Defaults to a single None direction with the input colour unchanged, and a splitter in
		/// use keeps that default. A split is reported only when the ray arrives matching the
		/// splitter's orientation. For example, North into Rot180 gives West and East, which agrees
		/// with the Rot0 case in CalculateOutputLightOrientations (Rot270 and Rot90) when Rot0 is
		/// read as North, as LightSource does.
		/// </summary>
		public override void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor)
		{
			outputDirs = new LightPathDirection[1];
			outputDirs[0] = LightPathDirection.None;

			outputColor = inputColor;

			if (inUse)
				return;


			switch (inputDirection)
			{
				case LightPathDirection.North:
					if (Orientation == GridItemOrientation.Rot180)
						outputDirs = new LightPathDirection[] { LightPathDirection.West, LightPathDirection.East };
					break;
				case LightPathDirection.East:
					if (Orientation == GridItemOrientation.Rot270)
						outputDirs = new LightPathDirection[] { LightPathDirection.North, LightPathDirection.South };
					break;
				case LightPathDirection.South:
					if (Orientation == GridItemOrientation.Rot0)
						outputDirs = new LightPathDirection[] { LightPathDirection.West, LightPathDirection.East };
					break;
				case LightPathDirection.West:
					if (Orientation == GridItemOrientation.Rot90)
						outputDirs = new LightPathDirection[] { LightPathDirection.North, LightPathDirection.South };
					break;
			}
		}



		private void BeamSplit(LightRay inputLight, LightRay outputLightA, LightRay outputLightB)
		{
			int[] outputOrientations = CalculateOutputLightOrientations(inputLight);

			// Both slots are set together, so checking the first is enough. A value of -1 leaves
			// the two checked-out rays unaimed and not emitted.
			if (outputOrientations[0] >= 0)
			{
				GridItemOrientation orientA = (GridItemOrientation)outputOrientations[0];
				GridItemOrientation orientB = (GridItemOrientation)outputOrientations[1];

				outputLightA.SetOrientation(orientA);
				outputLightB.SetOrientation(orientB);

				outputLightA.Emit();
				outputLightB.Emit();

				PlayActivateParticle();
				PlayActivationAnimation(1);
			}
			else
				PlayIncompatibleParticle();
		}



		/// <summary>
		/// Splits only when the ray's orientation is the opposite of the splitter's, such as a Rot0
		/// ray into a Rot180 splitter. A is then the ray turned back 90 degrees and B the ray
		/// turned forward 90 degrees; for example, Rot90 gives Rot0 and Rot180. Any other pairing
		/// returns {-1, -1}.
		/// </summary>
		private int[] CalculateOutputLightOrientations(LightRay inputLight)
		{
			int orientA = -1;
			int orientB = -1;

			switch (inputLight.data.orientation)
			{
				case GridItemOrientation.Rot0:
					if (Orientation == GridItemOrientation.Rot180)
					{
						orientA = (int)GridItemOrientation.Rot270;
						orientB = (int)GridItemOrientation.Rot90;
					}
					break;
				case GridItemOrientation.Rot90:
					if (Orientation == GridItemOrientation.Rot270)
					{
						orientA = (int)GridItemOrientation.Rot0;
						orientB = (int)GridItemOrientation.Rot180;
					}
					break;
				case GridItemOrientation.Rot180:
					if (Orientation == GridItemOrientation.Rot0)
					{
						orientA = (int)GridItemOrientation.Rot90;
						orientB = (int)GridItemOrientation.Rot270;
					}
					break;
				case GridItemOrientation.Rot270:
					if (Orientation == GridItemOrientation.Rot90)
					{
						orientA = (int)GridItemOrientation.Rot180;
						orientB = (int)GridItemOrientation.Rot0;
					}
					break;
			}


			return new int[] { orientA, orientB };
		}



		/// <summary>
		/// Rotates first, then drops every input link and returns every output ray to the pool,
		/// since the existing splits belong to the old orientation. Inputs are cleared too, so a
		/// ray arriving again passes SetInput's duplicate check.
		/// </summary>
		public override void OnTouched()
		{
			SwitchOrientation();

			base.OnTouched();

			foreach (LightRay l in _inputLights)
				l.NextLightRay = null;
			
			foreach (LightRay l in _outputLights)
			{
				DeactivateLightPath(l);
				LightPool.Instance.ReturnLightRay(l);
			}

			_inputLights.Clear();
			_outputLights.Clear();
			_outputLinks.Clear();


			// Logs the orientation's integer value times 90 as degrees (2 gives "180"), the item
			// name and "row, col".
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierRotate((((int)Orientation) * 90).ToString(), Data.name, RowIndex.ToString() + ", " + ColIndex.ToString()));
		}



		public override void OnPicked()
		{
			GetComponent<Collider>().enabled = false;

			transform.parent.GetComponent<GridTile>().Vacant = true;
			transform.parent.GetComponent<GridTile>().GridItem = null;

			foreach (LightRay l in _inputLights)
				l.NextLightRay = null;

			foreach (LightRay l in _outputLights)
			{
				DeactivateLightPath(l);
				LightPool.Instance.ReturnLightRay(l);
			}

			// Emit is called on each input only after its link is cleared and the outputs are back
			// in the pool.
			foreach (LightRay l in _inputLights)
				l.Emit();

			_inputLights.Clear();
			_outputLights.Clear();
			_outputLinks.Clear();
		}



		public override void DeActivate(LightRay outputLight = null)
		{
			// With no outputs, nothing is torn down and only Activated is refreshed at the end.
			if (_outputLights.Count > 0)
			{
				if (outputLight)
				{
					for(int i = 0; i < _inputLights.Count; i++)
					{
						LightRay input = _inputLights[i];
						// Only first-of-pair rays are ever an input's NextLightRay, so passing a
						// second ray matches no input.
						if (input.NextLightRay.Equals(outputLight))
						{
							input.NextLightRay = null;
							_inputLights.RemoveAt(i);
							break;
						}
					}


					// Remove the other pair if it exists as well
					LightRay otherLightRay = null;
					// Looked up by the first ray of a pair. For example, with links {A1:B1,
					// A2:B2}, DeActivate(A1) removes input 1, B1 and A1, keeps A2 and B2, and
					// Activated stays true.
					_outputLinks.TryGetValue(outputLight, out otherLightRay);
					
					if (otherLightRay)
					{
						_outputLights.Remove(otherLightRay);
						DeactivateLightPath(otherLightRay);
						LightPool.Instance.ReturnLightRay(otherLightRay);
						_outputLinks.Remove(outputLight);
					}


					_outputLights.Remove(outputLight);
					DeactivateLightPath(outputLight);
					LightPool.Instance.ReturnLightRay(outputLight);

					base.DeActivate();
				}
				else
				{
					foreach (LightRay l in _inputLights)
						l.NextLightRay = null;
			
					foreach (LightRay l in _outputLights)
					{
						DeactivateLightPath(l);
						LightPool.Instance.ReturnLightRay(l);
					}

					_inputLights.Clear();
					_outputLights.Clear();
					_outputLinks.Clear();

					base.DeActivate();
				}
			}

			// True while any output ray is still held.
			Activated = _outputLights.Count > 0;
		}



		protected override void OnDestroy()
		{
			// Undoes the increment made in Awake.
			PlayerInventory.Instance.modifierUsageCount[(int)LightModifierType.BeamSplitter]--;		// Correctly decrement the usage count of BeamSplitters

			base.OnDestroy();
		}
	}
}

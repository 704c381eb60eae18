/*
 * Handles an exit tile that lights up while any ray is feeding it. OnLightEnter accepts a ray
 * through SetInput, where the first accepted ray becomes _targetInputLight and picks the lit
 * colour. SetOutput then turns the exit on and links the input to one pooled output ray. Update
 * turns the exit off and clears leftovers once no input is left, while DeActivate removes one
 * input/output pair or all of them. TurnOn and TurnOff swap materials, particles, animation
 * direction and sound. LevelCompleted writes the saved grid into progress data.
 */
using UnityEngine;
using System.Collections.Generic;

using PhotonLink;
using PhotonLink.Data;
using StemFramework.Sound;
using StemFramework.Analytics;


namespace PhotonLink.GridItems
{
	/// <summary>
	/// Light exit.
	/// Doors.
	/// </summary>
	internal class LightExit : GridItem
	{
		/// <summary>
		/// Threshold step for sound channels: the entry at index i is used only while its progress
		/// is below 0.3 × i.
		/// </summary>
		private const float MIN_SFX_SEPARATION = 0.3f;

		public Material normalMaterial;
		/// <summary>
		/// Indexed by the target input's photon type cast to int, so it needs an entry for every
		/// photon type that can reach the exit.
		/// </summary>
		public Material[] activatedMaterials;

		private bool _activated = false;
		public bool Activated
		{
			get { return _activated; }
			protected set { _activated = value; }
		}

		private bool _isOn = false;
		public bool IsOn
		{
			get { return _isOn; }
			private set { _isOn = value; }
		}

		private List<LightRay> _inputLights = null;
		private List<LightRay> _outputLights = null;

		/// <summary>
		/// The first accepted input, whose photon type picks the lit material. It is cleared when
		/// that input is removed and is not reassigned to another remaining input.
		/// </summary>
		private LightRay _targetInputLight = null;

		private static int[] EXIT_ACTIVATE_CHANNELS = new int[3] { 5, 6, 7 };
		private static int[] EXIT_RETRACT_CHANNELS = new int[1] { 8 };



		protected override void Awake()
		{
			IsOn = false;
			Activated = false;

			_inputLights = new List<LightRay>();
			_outputLights = new List<LightRay>();

			// Sets every child renderer, particle renderers included, whereas TurnOn and TurnOff
			// skip renderers on ParticleSystem objects.
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				Renderer renderer = renderers[i];
				renderer.material = normalMaterial;
			}

			base.Awake();
		}



		protected override void Update()
		{
			base.Update();

			if (IsOn)
			{
				bool shouldTurnOff = false;

				// Turning off is driven by polling: the exit stays lit until a frame sees no
				// inputs, not at the moment DeActivate removes the last one.
				if(_inputLights.Count == 0)
				{
					shouldTurnOff = true;
				}

				if (shouldTurnOff)
				{
					TurnOff();
				}
			}

			// Runs every frame while there is no input; DeActivate then does nothing unless output
			// rays are still held.
			if (_inputLights.Count == 0)
			{
				StopIncompatibleParticle();
				DeActivate();
			}
		}



		private bool SetInput(LightRay lightRay)
		{
			foreach (LightRay l in _inputLights)
				if (l.data.orientation == lightRay.data.orientation)
					return false;

			_inputLights.Add(lightRay);

			lightRay.Emit();                        // So that we don't lose the tail part of the light decay due to setting Activated = false

			// Only the first ray accepted since the target was cleared becomes the target.
			if (_targetInputLight == null)
				_targetInputLight = lightRay;

			return true;
		}



		private void SetOutput(LightRay inputLight)
		{
			// OnLightEnter runs SetInput first, so _targetInputLight is already set when TurnOn
			// reads its photon type.
			if (!IsOn)
				TurnOn();

			// Unlike the splitter, only one output is made, and it is neither aimed nor emitted
			// here.
			GameObject lightA = LightPool.Instance.CheckoutLightRay().gameObject;
			lightA.transform.parent = transform;
			lightA.transform.localPosition = Vector3.zero;
			LightRay lightRayA = lightA.GetComponent<LightRay>();

			_outputLights.Add(lightRayA);

			lightRayA.data = inputLight.data.Clone();

			lightRayA.Initialize();                 // Reset and update points

			if (inputLight.NextLightRay != null)
				DeactivateLightPath(inputLight);

			inputLight.NextLightRay = lightRayA;
		}



		public override void OnLightEnter(LightRay lightRay)
		{
			if (SetInput(lightRay))
				SetOutput(lightRay);
		}



		/// <summary>
		/// Always reports no outgoing direction, whatever the input or state, and passes the colour
		/// through.
		/// </summary>
		public override void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor)
		{
			outputDirs = new LightPathDirection[1];
			outputDirs[0] = LightPathDirection.None;

			outputColor = inputColor;
		}



		public void TurnOn()
		{
			// Repeated calls while lit change nothing, so a later input of another colour does not
			// recolour the exit.
			if (IsOn)
				return;

			IsOn = true;
			Activated = true;


			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				Renderer renderer = renderers[i];
				if (renderer.gameObject.GetComponent<ParticleSystem>() == null)
					renderer.material = activatedMaterials[(int)_targetInputLight.data.photonType];
			}

			PlayActivateParticle();
			StopIncompatibleParticle();
			PlayActivationAnimation(1);
			TryPlayActivateSFX();

			BeamBot.Instance.CheckForExitReaction();
		}



		public void TurnOff()
		{
			// Activated is cleared even when the exit is already off. The rest runs only on a
			// change from on to off, with the animation played backwards (-1).
			Activated = false;
			if (IsOn == false)
				return;

			IsOn = false;

			Renderer[] renderers = GetComponentsInChildren<Renderer>();

			for (int i = 0; i < renderers.Length; i++)
			{
				Renderer renderer = renderers[i];
				if (renderer.gameObject.GetComponent<ParticleSystem>() == null)
					renderer.material = normalMaterial;
			}

			PlayActivationAnimation(-1);
			TryPlayRetractSFX();
			StopIncompatibleParticle();
			StopActivateParticle();
		}



		/// <summary>
		/// Always returns true. An attempt that misses the challenge stores the grid only if the
		/// goal was never completed, so it cannot overwrite a grid saved by an attempt that met the
		/// challenge. Meeting the challenge always marks the goal completed and stores the grid.
		/// Progress is saved only when one of these branches wrote something.
		/// </summary>
		private bool LevelCompleted()
		{
			LevelGrid levelGrid = GameManager.Instance.levelGrid.GetComponent<LevelGrid>();
			List<LightActuator> actuators = levelGrid.GetLightActuators();
			List<LightExit> exits = levelGrid.GetLightExits();

			GameManager.Instance.UpdateEfficiency();

			int currentLevelIndex = GameManager.Instance.CurrentLevelIndex;

			bool shouldSave = false;

			bool challengeSatisfied = GameManager.Instance.levelChallengeSatisfied;

			if (!challengeSatisfied) //then check goal level completion
			{
				if (!ProgressManager.Instance.progressData.GetProgressData(currentLevelIndex).goalSetCompleted)
				{
					//Save this instance as the default if the goal has not been previously completed
					ProgressManager.Instance.progressData.GetProgressData(currentLevelIndex).goalSetCompleted = false;

					ProgressManager.Instance.progressData.GetProgressData(currentLevelIndex).savedGrid = PlayerInventory.Instance.savedGridItemData;
					shouldSave = true;
				}
			}

			if (challengeSatisfied)
			{
				//then update progression to show have completed challenge
				ProgressManager.Instance.progressData.GetProgressData(currentLevelIndex).goalSetCompleted = true;

				ProgressManager.Instance.progressData.GetProgressData(currentLevelIndex).savedGrid = PlayerInventory.Instance.savedGridItemData;
				shouldSave = true;

			}

			// Save progress after this completion
			if (shouldSave)
				ProgressManager.Instance.Save();

			return true;
		}



		public override void DeActivate(LightRay outputLight = null)
		{
			if (_outputLights.Count > 0)
			{
				// Removing one pair does not turn the exit off directly; Update does that once the
				// input list is empty.
				if (outputLight)
				{
					for (int i = 0; i < _inputLights.Count; i++)
					{
						LightRay input = _inputLights[i];
						if (input.NextLightRay.Equals(outputLight))
						{
							input.NextLightRay = null;
							if (input.Equals(_targetInputLight))
								_targetInputLight = null;
							_inputLights.RemoveAt(i);
							break;
						}
					}

					_outputLights.Remove(outputLight);
					DeactivateLightPath(outputLight);
					LightPool.Instance.ReturnLightRay(outputLight);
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

					_targetInputLight = null;
					_inputLights.Clear();
					_outputLights.Clear();
				}
			}
		}



		/// <summary>
		/// Tries the channels in order and plays on the first whose progress is below 0.3 × its
		/// index (0, 0.3, 0.6), then stops; if none qualifies, nothing plays. Playback starts at
		/// the animation's progress times the clip length, so 0.5 of a 2 s clip starts at 1 s.
		/// </summary>
		private void TryPlayActivateSFX()
		{
			float animationProgress = GetAnimationProgress();
			float lastChannelProgress = 0f;

			for (int i = 0; i < EXIT_ACTIVATE_CHANNELS.Length; i++)
			{
				lastChannelProgress = SoundManager.Instance.GetSFXChannelProgress(EXIT_ACTIVATE_CHANNELS[i]);
				if (lastChannelProgress < (MIN_SFX_SEPARATION * i))
				{
					SoundManager.Instance.PlaySFXChannel(EXIT_ACTIVATE_CHANNELS[i], GameAudio.Instance.exit_hit4, 1f, false, animationProgress * GameAudio.Instance.exit_hit4.length);
					return;
				}
			}
		}



		private void TryPlayRetractSFX()
		{
			// Uses 1 − progress because retraction plays the animation backwards. With a single
			// channel the threshold is 0 × 0.3 = 0.
			float animationProgress = 1f - GetAnimationProgress();
			float lastChannelProgress = 0f;

			for (int i = 0; i < EXIT_RETRACT_CHANNELS.Length; i++)
			{
				lastChannelProgress = SoundManager.Instance.GetSFXChannelProgress(EXIT_RETRACT_CHANNELS[i]);
				if (lastChannelProgress < (MIN_SFX_SEPARATION * i))
				{
					SoundManager.Instance.PlaySFXChannel(EXIT_RETRACT_CHANNELS[i], GameAudio.Instance.exit_retract, 1f, false, animationProgress * GameAudio.Instance.exit_retract.length);
					return;
				}
			}
		}



		// Converted to simply a de activate - so just calls DeActivate()
		public void TurnOffImmediate()
		{
			// Leaves IsOn and the materials as they are. Once DeActivate empties the inputs,
			// Update's check turns a lit exit off.
			Activated = false;

			DeActivate();
		}
	}
}

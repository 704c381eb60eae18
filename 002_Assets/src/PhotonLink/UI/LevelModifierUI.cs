using PhotonLink.Data;
using PhotonLink.GridItems;
using System;
using UnityEngine;

namespace PhotonLink.UI
{
	/// <summary>
	/// Shelf of modifier spawners. It tracks how many of each type remain, toggles spawners and
	/// number plates, and forwards clicks to the callbacks the owner sets.
	/// </summary>
	public class LevelModifierUI : MonoBehaviour
	{
		public delegate void ModifierButtonCallback(int modifier);

		public GameObject mirrorSpawner, splitterSpawner, filterSpawner, shifterSpawner;

		public GameObject mirrorPlate, splitterPlate, filterPlate, shifterPlate;

		public GameObject[] modifierNumberPlane;

		public TextMesh[] modifierNumberText;

		public Material numberActive, numberInactive;


		private ModifierButtonCallback _mirrorCallback = null;
		private ModifierButtonCallback _splitterCallback = null;
		private ModifierButtonCallback _filterCallback = null;
		private ModifierButtonCallback _shifterCallback = null;

		/// <summary>
		/// One slot per LightModifierType value, indexed by (int)type, which assumes the enum
		/// values run 0 to n-1.
		/// </summary>
		private int[] _modifiersLeft = new int[System.Enum.GetValues( typeof( LightModifierType ) ).Length];


		/// <summary>
		///     Returns true if the user clicks on any modifiers in the modifier shelf, and executes the matching callback passed
		///     in
		///     Returns false if the click did not hit any of the modifiers
		/// </summary>
		/// <param name="ray">The mouse click ray</param>
		/// <param name="distance">The max distance to check for a ray/collision hit</param>
		/// <returns>Whether ray hit any objects</returns>
		public bool CheckForModifierClick( Ray ray, float distance )
		{
			// RaycastAll results are not sorted by distance, so the first matching hit in array
			// order wins, not necessarily the nearest.
			var hits = Physics.RaycastAll( ray, distance );

			foreach ( var hit in hits )
			{
				if ( hit.collider.gameObject.Equals( mirrorSpawner.gameObject ) )
				{
					// All four callbacks must be set before clicks arrive. An unset one is null
					// and invoking it throws. The index passed is fixed: 0 mirror, 1 splitter, 2
					// filter, 3 shifter.
					_mirrorCallback( 0 );
					return true;
				}
				else if ( hit.collider.gameObject.Equals( splitterSpawner.gameObject ) )
				{
					_splitterCallback( 1 );
					return true;
				}
				else if ( hit.collider.gameObject.Equals( filterSpawner.gameObject ) )
				{
					_filterCallback( 2 );
					return true;
				}
				else if ( hit.collider.gameObject.Equals( shifterSpawner.gameObject ) )
				{
					_shifterCallback( 3 );
					return true;
				}
			}

			return false;
		}


		//use the remaining modifier counts to show which items to enable and which to disable
		public void UpdateSelfShowings()
		{
			// Without a challenge set the spawners keep whatever state they had.
			if ( GameManager.Instance.CurrentLevel.levelChallengeSet != null )
			{
				mirrorSpawner.SetActive( _modifiersLeft[(int)LightModifierType.Reflector] != 0 );

				splitterSpawner.SetActive( _modifiersLeft[(int)LightModifierType.BeamSplitter] != 0 );

				filterSpawner.SetActive( _modifiersLeft[(int)LightModifierType.LightFilter] != 0 );

				shifterSpawner.SetActive( _modifiersLeft[(int)LightModifierType.LightShifter] != 0 );
			}
		}


		//Function to check the usage count of available modifiers and update the shelf numbers
		public void UpdateShelfNumbers()
		{
			if ( GameManager.Instance.CurrentLevel.levelChallengeSet != null )
			{
				// Cleared before the recount so types without a challenge read zero and their
				// spawners hide.
				for ( int i = 0; i < _modifiersLeft.Length; i++ )
				{
					_modifiersLeft[i] = 0;
				}

				//For each challenge (each modifier) run update code
				foreach ( var challenge in GameManager.Instance.CurrentLevel.levelChallengeSet.challenges )
				{
					//For each available modifier, determine how many are left

					_modifiersLeft[(int)challenge.type] = challenge.modifierGoal - PlayerInventory.Instance.modifierUsageCount[(int)challenge.type];

					// Remaining is the goal minus usage, e.g. goal 3 with 1 used leaves 2. Only
					// exactly zero greys the number here and hides the spawner in
					// UpdateSelfShowings. Labels whose object is switched off are skipped.
					if ( modifierNumberText[(int)challenge.type].gameObject.activeSelf )
					{
						modifierNumberText[(int)challenge.type].text = "" + _modifiersLeft[(int)challenge.type];

						if ( _modifiersLeft[(int)challenge.type] == 0 )
						{
							//Inactive Material
							modifierNumberPlane[(int)challenge.type].GetComponent<Renderer>().material = numberInactive;
						}
						else
						{
							//Active Material
							modifierNumberPlane[(int)challenge.type].GetComponent<Renderer>().material = numberActive;
						}
					}
				}
			}
		}


		//Function to show only the billboard number planes of the modifiers available in this level
		public void UpdateShelfBillboards()
		{
			if ( GameManager.Instance.CurrentLevel.levelChallengeSet != null )
			{
				// Everything is hidden first, so only types in the player's available list end up
				// showing a plate.
				foreach ( var numberPlane in modifierNumberPlane )
				{
					numberPlane.SetActive( false );
				}

				for ( int i = 0; i < PlayerInventory.Instance.AvailableModifiers.Length; i++ )
				{
					if ( PlayerInventory.Instance.AvailableModifiers[i] == LightModifierType.Reflector )
					{
						modifierNumberPlane[(int)LightModifierType.Reflector].SetActive( true );
					}
					else if ( PlayerInventory.Instance.AvailableModifiers[i] == LightModifierType.BeamSplitter )
					{
						modifierNumberPlane[(int)LightModifierType.BeamSplitter].SetActive( true );
					}
					else if ( PlayerInventory.Instance.AvailableModifiers[i] == LightModifierType.LightFilter )
					{
						modifierNumberPlane[(int)LightModifierType.LightFilter].SetActive( true );
					}
					else if ( PlayerInventory.Instance.AvailableModifiers[i] == LightModifierType.LightShifter )
					{
						modifierNumberPlane[(int)LightModifierType.LightShifter].SetActive( true );
					}
				}
			}
		}


		/// <summary>
		///     Returns true if the user has clicked on a panel with the ModifierController script attached, otherwise returns
		///     false.
		/// </summary>
		/// <param name="ray">The mouse click ray</param>
		/// <param name="distance">The max distance to check for a ray/collision hit</param>
		public bool CheckForStockPanelFocus( Ray ray, float distance )
		{
			var hits = Physics.RaycastAll( ray, distance );

			foreach ( var hit in hits )
			{
				// Matches on a substring of the collider's object name, so any collider whose name
				// contains that text counts.
				if ( hit.collider.name.Contains( "ModifierController" ) )
				{
					return true;
				}
			}
			return false;
		}

		public bool RegisterInput( Ray ray )
		{
			// Uses a fixed maximum ray distance of 200.
			return CheckForModifierClick( ray, 200 );
		}


		/// <summary>
		/// Runs once, so plates reflect the inventory at start only.
		/// </summary>
		private void Start()
		{
			UpdateShelfBillboards();
		}


		private void Update()
		{
			// Counts are computed before visibility because UpdateSelfShowings reads
			// _modifiersLeft. Both run every frame.
			UpdateShelfNumbers();

			UpdateSelfShowings();
		}


		/// <summary>
		///     Set the callback to respond to mirror modifier clicks.
		/// </summary>
		/// <param name="callback">Method to execute.</param>
		public void SetMirrorCallback( ModifierButtonCallback callback )
		{
			_mirrorCallback = callback;
		}


		/// <summary>
		///     Set the callback to respond to splitter modifier clicks.
		/// </summary>
		/// <param name="callback">Method to execute.</param>
		public void SetSplitterCallback( ModifierButtonCallback callback )
		{
			_splitterCallback = callback;
		}


		/// <summary>
		///     Set the callback to respond to filter modifier clicks.
		/// </summary>
		/// <param name="callback">Method to execute.</param>
		public void SetFilterCallback( ModifierButtonCallback callback )
		{
			_filterCallback = callback;
		}


		/// <summary>
		///     Set the callback to respond to shifter modifier clicks.
		/// </summary>
		/// <param name="callback">Method to execute.</param>
		public void SetShifterCallback( ModifierButtonCallback callback )
		{
			_shifterCallback = callback;
		}


		public void Dispose()
		{
			// Destroys the whole game object, not just this component.
			Destroy( gameObject );
		}
	}
}

using UnityEngine;

using PhotonLink;
using PhotonLink.Data;


namespace PhotonLink.GridItems
{
	/// <summary>
	/// Creates gridItems given a collection of parameters Also returns key for a given griditem.
	/// 
	/// The keys for items are as follows:
	/// 001: Light Exit.
	/// 100 - 199: Light Sources, defined by orientation.
	/// 200 - 299: Light Cores, defined by photon type.
	/// 300 - 399: Light Reflectors.
	/// 400 - 499: Light Splitters.
	/// 500 - 599: Light Filters.
	/// 600 - 699: Light Shifters.
	/// 700 - 799: Light Switchers.
	/// 800 and up: Light Walls.
	/// </summary>
	public static class ItemLookup
	{
		/// <summary>
		/// Each category owns a block of 100 keys, and the value within the block is an enum cast
		/// to int. Those enums must stay below 100 or their keys land in the next block.
		/// </summary>
		private const int _LIGHTSOURCE_OFFSET		= 100;
		private const int _LIGHTCORE_OFFSET			= 200;
		private const int _REFLECTOR_OFFSET			= 300;
		private const int _SPLITTER_OFFSET			= 400;
		private const int _FILTER_OFFSET			= 500;
		private const int _SHIFTER_OFFSET			= 600;
		private const int _SWITCH_OFFSET			= 700;
		private const int _WALL_OFFSET				= 800;
        

		private const int _LIGHT_EXIT				= 1;



		/// <summary>
		/// Gets the game object given the item key.
		/// 
		/// Encoded so is actually more general than that.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="itemKey">Item key.</param>
		public static GameObject GetItem(int itemKey)
		{
			// Stays null, and is returned as null, for any key below 100 other than 1, including 0
			// and negative keys.
			GameObject workingObject = null;


			// 100 - 199: Light Sources, defined by orientation
			if (itemKey >= _LIGHTSOURCE_OFFSET && itemKey < _LIGHTCORE_OFFSET)
			{
				workingObject = GameObject.Instantiate(GameAssetData.Instance.lightSource);
				LightSource source = workingObject.GetComponent<LightSource>();

				// The key minus the block offset is the orientation's enum value, e.g. 102 gives
				// (GridItemOrientation)2.
				GridItemOrientation ornt = (GridItemOrientation)(itemKey - _LIGHTSOURCE_OFFSET);
				source.SetInitialOrientation(ornt);

				return workingObject;
			}
			// 200 - 299: Light Cores, defined by photon type
			else if (itemKey >= _LIGHTCORE_OFFSET && itemKey < _REFLECTOR_OFFSET)
			{
				workingObject = GameObject.Instantiate(GameAssetData.Instance.lightCore);
				LightCore core = workingObject.GetComponent<LightCore>();

				int photonType = itemKey - _LIGHTCORE_OFFSET;
				core.activationPhotonType = (PhotonType)photonType;

				core.TurnOffImmediate();

				return workingObject;
			}
			// 300 - 399: Light Reflectors.
			else if (itemKey >= _REFLECTOR_OFFSET && itemKey < _SPLITTER_OFFSET)
			{
				workingObject = GameObject.Instantiate(GameAssetData.Instance.reflectivePrism);
				ReflectivePrism worker = workingObject.GetComponent<ReflectivePrism>();

				GridItemOrientation ornt = (GridItemOrientation)(itemKey - _REFLECTOR_OFFSET);

				worker.Static = true;
				worker.SetInitialOrientation(ornt);

				return workingObject;
			}
			// 400 - 499: Light Splitters.
			else if (itemKey >= _SPLITTER_OFFSET && itemKey < _FILTER_OFFSET)
			{
				workingObject = GameObject.Instantiate(GameAssetData.Instance.beamSplitterPrism);
				BeamSplitterPrism worker = workingObject.GetComponent<BeamSplitterPrism>();

				GridItemOrientation ornt = (GridItemOrientation)(itemKey - _SPLITTER_OFFSET);

				worker.Static = true;
				worker.SetInitialOrientation(ornt);

				return workingObject;
			}
			// 500 - 599: Light Filters.
			else if (itemKey >= _FILTER_OFFSET && itemKey < _SHIFTER_OFFSET)
			{
				workingObject = GameObject.Instantiate(GameAssetData.Instance.lightFilter);
				LightFilter worker = workingObject.GetComponent<LightFilter>();

				int type = itemKey - _FILTER_OFFSET;

				worker.Static = true;
				worker.SetFilterType((PhotonType)type);

				return workingObject;
			}
			// 600 - 699: Light Shifters.
			else if (itemKey >= _SHIFTER_OFFSET && itemKey < _SWITCH_OFFSET)
			{
				workingObject = GameObject.Instantiate(GameAssetData.Instance.lightShifter);
				LightShifter worker = workingObject.GetComponent<LightShifter>();

				int type = itemKey - _SHIFTER_OFFSET;
				worker.Static = true;
				worker.SetShiftDirection((LightShiftDirection)type);

				return workingObject;
			}
			// 700 - 799: Light Switches.
			else if (itemKey >= _SWITCH_OFFSET && itemKey < _WALL_OFFSET)
			{
				workingObject = GameObject.Instantiate(GameAssetData.Instance.lightSwitch);
				LightSwitch worker = workingObject.GetComponent<LightSwitch>();

				// Switch keys pack the photon type in the tens digit and the id in the units
				// digit, e.g. 735 gives photon type 3 and id 5. Both must be 0-9 to survive a
				// round trip through GetKey.
				int id = itemKey % 10;
				int colorKey = (itemKey % 100)/10;
				worker.activationPhotonType = (PhotonType)colorKey;
				worker.id = id;

				worker.TurnOffImmediate();

				return workingObject;
			}
			// 800 and up: Light Walls
			else if (itemKey >= _WALL_OFFSET)
			{
				workingObject = GameObject.Instantiate(GameAssetData.Instance.lightWall);
				LightWall worker = workingObject.GetComponent<LightWall>();

				// Only the units digit is read, so only wall ids 0-9 survive a round trip through
				// GetKey.
				int id = itemKey % 10;

				worker.id = id;
				
				return workingObject;
			}
			else
			{
				// 001: Light Exit.
				if (itemKey == _LIGHT_EXIT)
				{
					workingObject = GameObject.Instantiate(GameAssetData.Instance.lightExit);
					return workingObject;
				}
			}

			return workingObject;
		}



		/// <summary>
		/// Gets the key of a light modifier.
		/// </summary>
		/// <returns>The light modifier key.</returns>
		/// <param name="item">Item.</param>
		internal static int GetLightModifierKey(LightModifier item)
		{
			// Returns 0 for any modifier other than these four, and GetItem builds nothing for key
			// 0.
			if (item is ReflectivePrism)
			{
				return (_REFLECTOR_OFFSET + (int)item.Orientation);
			}
			else if (item is BeamSplitterPrism)
			{
				return (_SPLITTER_OFFSET + (int)item.Orientation);
			}
			else if (item is LightFilter)
			{
				return (_FILTER_OFFSET + (int)((LightFilter)item).ColorType);
			}
			else if (item is LightShifter)
			{
				return (_SHIFTER_OFFSET + (int)((LightShifter)item).ShiftDirection);
			}

			return 0;
		}



		/// <summary>
		/// Gets the item key for a given grid item
		/// </summary>
		/// <returns>The key.</returns>
		/// <param name="item">Item.</param>
		internal static int GetKey(GridItem item)
		{
			// -1 marks a missing item, while the final 0 marks an item whose type has no key.
			if (item == null)
				return -1;

			// An item matching several "is" checks takes the first matching branch, so a subtype
			// must be tested before its base type.
			if (item is LightSource)
			{
				return (_LIGHTSOURCE_OFFSET + (int)item.Orientation);
			}
			else if(item is LightSwitch)
			{
				// Example: photon type 3 and id 5 give 700 + 30 + 5 = 735.
				return (_SWITCH_OFFSET + ((int)((LightSwitch)item).activationPhotonType * 10) + ((LightSwitch)item).id);
			}
			else if (item is LightCore)
			{
				return (_LIGHTCORE_OFFSET + (int)((LightCore)item).activationPhotonType);
			}
			else if (item is ReflectivePrism)
			{
				return (_REFLECTOR_OFFSET + (int)item.Orientation);
			}
			else if (item is BeamSplitterPrism)
			{
				return (_SPLITTER_OFFSET + (int)item.Orientation);
			}
			else if (item is LightFilter)
			{
				return (_FILTER_OFFSET + (int)((LightFilter)item).ColorType);
			}
			else if (item is LightShifter)
			{
				return (_SHIFTER_OFFSET + (int)((LightShifter)item).ShiftDirection);
			}
			else if (item is LightWall)
			{
				return (_WALL_OFFSET + ((LightWall)item).id);
			}
			else if (item is LightExit)
			{
				return _LIGHT_EXIT;
			}

			return 0;
		}
	}
}

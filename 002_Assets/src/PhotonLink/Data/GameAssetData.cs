/*
 * ScriptableObject listing the prefabs, hint prefabs, level data and achievement assets the game
 * spawns and reads.
 */
using UnityEngine;

namespace PhotonLink.Data
{
	public class GameAssetData : ScriptableObject
	{
		public string	bundleId;
		public GameObject	gridTile;
		public GameObject	photon;
		public GameObject[] photons;
		public GameObject	lightRay;
		public GameObject	reflectivePrism;
		public GameObject	beamSplitterPrism;
		public GameObject	lightFilter;
		public GameObject	lightShifter;
		public GameObject	lightSource;
		public GameObject	lightExit;
		public GameObject	lightCore;
		public GameObject	lightWall;
		public GameObject	lightSwitch;
		public GameObject	hintReflectivePrism;
		public GameObject	hintBeamSplitterPrism;
		public GameObject	hintLightFilter;
		public GameObject	hintLightShifter;
		public GameLevelData gameLevelData;
		public GameObject	destroyModifierEffect;
		public Achievement[] achievements;

		static GameAssetData _instance = null;
		/// <summary>
		/// Loads the asset from Resources at Data/GameAssetData on first access and caches it. If
		/// nothing matching is found, the cache stays null and the load is retried on the next
		/// access.
		/// </summary>
		public static GameAssetData Instance
		{
			get
			{
                if (_instance == null)
                {
                    _instance = Resources.Load("Data/GameAssetData") as GameAssetData;
                }
				return _instance;
			}
		}
	}
}

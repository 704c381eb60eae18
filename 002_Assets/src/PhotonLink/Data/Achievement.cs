/*
 * Serializable asset describing one achievement: its ids, type, special type, bridge data, level
 * and pack numbers and light types. CheckForNewAchievement returns false for any target. The
 * private checks read progress, inventory, level and bot state from the game's singletons.
 */
using System;
using PlanetPlannersEmbeddedGameBridge;
using UnityEngine;
using StemFramework;
using PhotonLink;
using PhotonLink.GridItems;
using PhotonLink.BeamBotStates;
using StemFramework.Analytics;

namespace PhotonLink.Data
{
	[System.Serializable]
	public class Achievement : ScriptableObject
	{
		public int						achievementDataID;
		public AchievementType			type;
		public AchievementSpecialType	specialType;
		public PlanetPlannersEmbeddedGameBridge.EmbeddedGame.AchievementData	data;
		public int						levelNum;
		public int						packNum;
		public LightActuatorType		lightActuatorType;
		public LightModifierType		lightModifierType;

		public bool CheckForNewAchievement(GameObject achievementTarget = null)
		{
			//achievements are not checked locally
			return false;
		}
			
		#region Achievement Check
		private bool CheckForRetryLevelAfterQuit()
		{
			// Counts a play that was never completed. For example, playCount 3 and completedCount
			// 2 gives true, and 0 plays gives false.
			PhotonLinkLevelProgressData progressData = ProgressManager.Instance.progressData.GetProgressData(GameManager.Instance.CurrentLevelIndex);

			if (progressData.playCount > progressData.completedCount && progressData.playCount > 0)
			{
				return true;
			}
			return false;
		}

		private bool CheckForBeamBotGiggle()
		{
			//return State is Giggle
			return BeamBot.Instance.IsInState(typeof(BeamBotTapState));
		}

		private bool CheckForLeftoverModifiers()
		{
			// True as soon as any challenge's modifier goal exceeds the usage count at the index
			// of its type. No challenges gives false.
			foreach (LevelChallenge data in GameManager.Instance.CurrentLevel.levelChallengeSet.challenges)
			{
				if (data.modifierGoal > PlayerInventory.Instance.modifierUsageCount[(int)data.type])
				{
					return true;
				}
			}
			//all modifiers matched don't return true
			return false;
		}

		private bool CheckForSolvePack4Again()
		{
			LevelData level = GameManager.Instance.CurrentLevel;
			bool isPack4 = false;

			// packs[3] is the fourth pack. The level counts as pack 4 when its levelNumber appears
			// there, and then a playCount of 2 or more returns true.
			foreach (LevelUIData data in GameAssetData.Instance.gameLevelData.packs[3].levels)
			{
				if (data.levelNumber == level.levelNumber)
				{
					isPack4 = true;
					break;
				}
			}

			if (isPack4)
			{
				PhotonLinkLevelProgressData progressData = ProgressManager.Instance.progressData.GetProgressData(level.levelNumber);
				if (progressData.playCount > 1)
				{
					return true;
				}
			}

			return false;
		}
		#endregion
	}
}

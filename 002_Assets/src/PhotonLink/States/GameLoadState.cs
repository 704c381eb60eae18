using StemFramework.States;
using UnityEngine;

namespace PhotonLink.States {
	//Class to load in any mapping data data. This is intended to be called upon first Puzzle scene load or a level retry.
	class GameLoadState:PhotonLinkState {
		override public void OnEnter(){
			base.OnEnter();
			// Cleared so a retry does not begin with the last attempt's challenge already
			// satisfied.
			GameManager.Instance.levelChallengeSatisfied = false;
			//the saved grid data should always be cleared and reset when entering the dungeon.
			PlayerInventory.Instance.savedGridItemData = new Data.SavedGridItemData();
            
			//on every load entry, it is assumed that the level is being retried.
			AchievementManager.Instance.SpecialAchievement (Data.AchievementSpecialType.RetryLevelAfterQuit);

			//grab the progress for current level
			Data.PhotonLinkLevelProgressData levelProgress = ProgressManager.Instance.progressData.GetProgressData (GameManager.Instance.CurrentLevelIndex);

            var gameStartEvent = Data.AnalyticsEventList.Instance.GameStart ();
            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent (gameStartEvent);

            var levelStartEvent = Data.AnalyticsEventList.Instance.LevelStart ();
            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent (levelStartEvent);

			// The play is counted and saved on entry, before the grid is built.
			levelProgress.playCount++;
			ProgressManager.Instance.Save ();
			//seed the light pool.
			LightPool.Instance.SeedPool (LightPool.Instance.startingPoolSize);
            // The grid is created first, then given to the light manager before its light sources
            // are set up.
            GameManager.Instance.levelGrid.GetComponent<LevelGrid>().CreateGrid();
            GameManager.Instance._lightManager.SetLevelGrid(GameManager.Instance.levelGrid.GetComponent<LevelGrid>());
            GameManager.Instance._lightManager.SetupLevelLightSources();
		}

		override public void Update () {
			base.Update ();
		}

		override public void OnGUIUpdate () {
			base.OnGUIUpdate ();
		}
		
		/// <summary>
		/// Unlike the base default of true, no touch counts as on interactive GUI here.
		/// </summary>
		override public bool IsTouchOnInteractableGUI (Vector3 position) {
			return false;
		}

		override public void OnExit(){
			base.OnExit ();
		}
	}
}

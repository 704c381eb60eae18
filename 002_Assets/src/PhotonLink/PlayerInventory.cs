/*
 * Holds the player's per-level state in a lazily created singleton: the grid snapshot, modifier
 * usage counts, hints used and the level start time. StartLevelTracking resets hints and stamps
 * Time.time, and TimeInLevel measures from that stamp. SaveGridData reads the current level from
 * GameManager and its progress record from ProgressManager, stores the grid snapshot and marks
 * completion, then unlocks the next level when the level is solved. It then persists progress and
 * logs pack-completion and playthrough-end analytics.
 */
using UnityEngine;
using PhotonLink.GridItems;
using PhotonLink.Data;

namespace PhotonLink {
    class PlayerInventory {
        public SavedGridItemData savedGridItemData { get; set; }
        /// <summary>
        /// Fixed at four slots, so any index outside 0 to 3 throws.
        /// </summary>
        public int [] modifierUsageCount = new int [4];
        public int hintsUsed = 0;

        float _levelStartTime = 0.0f;

        public static PlayerInventory Instance {
            get {
                //instantiate a new PI if it has not already been.
                if (_instance == null) {
                    _instance = new PlayerInventory ();
                }
                return _instance;
            }
        }
        static PlayerInventory _instance = null;

        private PlayerInventory () {

        }

        public void StartLevelTracking () {
            hintsUsed = 0;
            _levelStartTime = Time.time;
        }

        /// <summary>
        /// The cast truncates toward zero, so 12.9 elapsed seconds gives 12; until
        /// StartLevelTracking runs, the count starts from time zero.
        /// </summary>
        public int TimeInLevel() {
            return (int)(Time.time - _levelStartTime);
        }

        public LightModifierType [] AvailableModifiers {
            get {
                return GameManager.Instance.CurrentLevel.availableLightModifiers;
            }
        }


        public void SaveGridData () {
            GameManager.Instance.UpdateEfficiency ();
            int levelIndex = GameManager.Instance.CurrentLevelIndex;
            bool shouldSave = false;

            // This is read before anything changes, so the pack-completion check below fires only
            // when this save turns an unfinished pack into a finished one.
            bool isPackCompletedAlreadyBeforeLevelComplete = ProgressManager.Instance.progressData.IsPackCompleted (GameManager.Instance.CurrentPackIndex);

            PhotonLinkLevelProgressData progressData = ProgressManager.Instance.progressData.GetProgressData(levelIndex);

            var isLevelSolved = GameManager.Instance.levelChallengeSatisfied;

            // A failed attempt overwrites the saved grid only while the level has never been
            // completed, so a solved layout is kept.
            if (! isLevelSolved && !progressData.goalSetCompleted) {
                progressData.goalSetCompleted = false;
                progressData.savedGrid = savedGridItemData;
                shouldSave = true;
            }

            if (isLevelSolved) {
                // This is incremented on every solve, replays included.
                progressData.completedCount++;
                progressData.goalSetCompleted = true;
                progressData.savedGrid = savedGridItemData;

                AchievementManager.Instance.CompleteLevelAchievement ();
                AchievementManager.Instance.SpecialAchievement (AchievementSpecialType.LeftoverModifiers);
                AchievementManager.Instance.SpecialAchievement (AchievementSpecialType.SolvePack4Again);

                LevelData nextLevel = GameManager.Instance.NextLevel;

                // When NextLevel is null, nothing is unlocked.
                if (nextLevel != null) {
                    var nextLevelProgress = ProgressManager.Instance.progressData.GetProgressData (nextLevel.levelNumber);
                    nextLevelProgress.unlocked = true;
                }

                shouldSave = true;
            } 

            // A failed attempt on an already completed level leaves progress untouched and writes
            // nothing.
            if (shouldSave) {
                //save the progress.
                ProgressManager.Instance.Save ();

                if (!isPackCompletedAlreadyBeforeLevelComplete && ProgressManager.Instance.progressData.IsPackCompleted (GameManager.Instance.CurrentPackIndex)) {
                    var completionEvent = AnalyticsEventList.Instance.PackComplete (GameManager.Instance.CurrentPackIndex);
                    StemFramework.Analytics.AnalyticsManager.Instance.LogEvent (completionEvent);

                    GameManager.Instance.UITriggers.SetTriggerBeaconActivate ();
                    // Finishing the pack at index packs.Length - 1 also logs the end of the
                    // playthrough.
                    if (GameManager.Instance.CurrentPackIndex == GameAssetData.Instance.gameLevelData.packs.Length - 1) {
                        //all packs are complete at this point.
                        var playthroughEndEvent = AnalyticsEventList.Instance.PlaythroughEnd ();
                        StemFramework.Analytics.AnalyticsManager.Instance.LogEvent (playthroughEndEvent);
                    }

                }
            }
        }
    }
}

/*
 * Stores the player's progress per level in a dictionary keyed by the level number as a string.
 * Pack queries read the pack's level numbers from GameAssetData and look each one up here.
 * Initialize assigns the dictionary, either new or taken from given data, and adds a default entry
 * for any level that has none. The queries read that dictionary.
 */
using System.Collections.Generic;

using StemFramework.Utils;

namespace PhotonLink.Data {
    [System.Serializable]
    public class PhotonLinkProgressData : PlayerProgressData
    {
        /// <summary>
        /// Keys are levelNumber.ToString(); for example, level 12 is stored under "12".
        /// </summary>
        public Dictionary<string, PhotonLinkLevelProgressData> levelProgressData;

        public PhotonLinkLevelProgressData GetProgressData(int levelNumber)
        {
            PhotonLinkLevelProgressData data = null;
            // When the key is missing, TryGetValue leaves data null, and callers treat null as no
            // progress.
            levelProgressData.TryGetValue(levelNumber.ToString(), out data);

            return data;
        }

        public bool IsPackUnlocked(int packNumber)
        {
            // Only the upper bound is checked, so packNumber must not be negative.
            if (packNumber >= GameAssetData.Instance.gameLevelData.packs.Length) return false;

            foreach (LevelUIData levelData in GameAssetData.Instance.gameLevelData.packs[packNumber].levels) {
                int levelNumber = levelData.levelNumber;
                PhotonLinkLevelProgressData progress = GetProgressData(levelNumber);

                // A pack counts as unlocked as soon as any one of its levels is unlocked.
                if (progress != null && progress.unlocked) return true;
            }

            return false;        
        }

        public bool IsLevelCompleted(int levelNumber)
        {
            PhotonLinkLevelProgressData data = GetProgressData(levelNumber);

            if (data == null) return false;

            return data.goalSetCompleted;
        }

        public bool IsPackCompleted(int packNumber)
        {
            if (packNumber >= GameAssetData.Instance.gameLevelData.packs.Length) return false;

            foreach (LevelUIData levelData in GameAssetData.Instance.gameLevelData.packs[packNumber].levels) {
                // A pack with no levels counts as completed, because the loop never returns false.
                if (!IsLevelCompleted(levelData.levelNumber)) return false;
            }
            
            return true;
        }

        public float PercentPackComplete(int packNumber)
        {
            if (packNumber >= GameAssetData.Instance.gameLevelData.packs.Length) return 0;

            float numLevelsInPack = GameAssetData.Instance.gameLevelData.packs[packNumber].levels.Length;
            float levelsCompleted = 0f;

            foreach (LevelUIData levelData in GameAssetData.Instance.gameLevelData.packs[packNumber].levels) {
                if (IsLevelCompleted(levelData.levelNumber)) levelsCompleted++;
            }

            // Example: 3 of 4 levels completed gives 0.75. A pack with no levels divides 0 by 0
            // and gives NaN.
            return (levelsCompleted / numLevelsInPack);
        }

        public void Initialize(PhotonLinkProgressData progressData = null)
        {
            // if the progress data doesn't exist, create one from scratch
            if (progressData == null) {
                levelProgressData = new Dictionary<string, PhotonLinkLevelProgressData>();
            } else {
                // The given object's dictionary is shared by reference, not copied.
                levelProgressData = progressData.levelProgressData;
            }
          

            PhotonLinkLevelProgressData existingData;
            foreach (LevelData levelData in GameAssetData.Instance.gameLevelData.levels) {
                existingData = null;
                levelProgressData.TryGetValue(levelData.levelNumber.ToString(), out existingData);

                // Entries that already exist keep their saved state. Only missing levels get
                // defaults, so a duplicate level number never reaches Add twice.
                if (existingData == null) {
                    existingData = new PhotonLinkLevelProgressData();
                    existingData.savedGrid = new SavedGridItemData();
                    existingData.unlocked = levelData.isUnlocked;
                    existingData.levelNum = levelData.levelNumber;

                    levelProgressData.Add(levelData.levelNumber.ToString(), existingData);
                }
            }
        }
    }
}

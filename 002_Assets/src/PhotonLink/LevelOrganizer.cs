using System.Collections.Generic;
using UnityEngine;
using PhotonLink.Data;

namespace PhotonLink {
    /// <summary>
    /// A singleton class that is responsible for organizing level data.
    /// </summary>
    public class LevelOrganizer {
        /// <summary>
        /// Indexes every level by its level number. Dictionary.Add throws if two levels share a
        /// number. This runs on first Instance access, so the asset data must be loaded by then.
        /// </summary>
        private LevelOrganizer() {
            foreach (LevelData levelData in GameAssetData.Instance.gameLevelData.levels) {
                _levelData.Add(levelData.levelNumber, levelData);
            }
        }

        private static LevelOrganizer _instance = null;
        public static LevelOrganizer Instance {
            get {
                if (_instance == null) {
                    _instance = new LevelOrganizer();
                }
                return _instance;
            }
        }


        private Dictionary<int, LevelData> _levelData = new Dictionary<int, LevelData>();

        /// <summary>
        /// Gets the level data.
        /// </summary>
        /// <returns>The level data.</returns>
        /// <param name="levelNumber">Level number.</param>
        public LevelData GetLevelData(int levelNumber) {
            LevelData levelData = null;
            // A missing number leaves levelData at null, so unknown levels return null.
            _levelData.TryGetValue(levelNumber, out levelData);
            return levelData;
        }

        /// <summary>
        /// Gets the next level's level data within the same pack.
        /// If there is no more level in this pack, return null.
        /// </summary>
        /// <returns>The next level data in the pack.</returns>
        /// <param name="currentLevelNumber">Current level number.</param>
        public LevelData GetNextLevelDataInPack(int currentLevelNumber) {
            
            // -1 marks "no following level". For pack levels 4, 5, 6, current 5 gives 6, while
            // current 6, or a number not in the pack, gives null.
            bool queryNextLevel = false; int nextLevelNumber = -1;
            foreach (LevelUIData levelData in GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].levels) {
                if (queryNextLevel) {
                    nextLevelNumber = levelData.levelNumber;
                    break;
                }
                else {
                    if (levelData.levelNumber == currentLevelNumber) {
                        queryNextLevel = true;
                    }
                }
            }

            if (nextLevelNumber == -1) { // if the next level is not found
                return null;
            }

            // Returns null if the pack names a number that no entry in the levels list has.
            foreach (LevelData levelData in GameAssetData.Instance.gameLevelData.levels) {
                if (levelData.levelNumber == nextLevelNumber) {
                    return levelData;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the next level's level data.
        /// If reaching the end of level, returns null.
        /// </summary>
        /// <returns>The next level data.</returns>
        /// <param name="currentLevelNumber">Current level number.</param>
        public LevelData GetNextLevelData(int currentLevelNumber) {
            LevelData nextLevel = GetNextLevelDataInPack(currentLevelNumber);
            if (nextLevel == null) {
                // At the end of a pack, the next level is the first level of the next pack. After
                // the last pack, the result stays null. The next pack must hold at least one
                // level.
                if (GameManager.Instance.CurrentPackIndex + 1 < GameAssetData.Instance.gameLevelData.packs.Length) {
                    int levelNumberOfFirstLevelInNextPack = GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex + 1].levels[0].levelNumber;
                    nextLevel = GetLevelData(levelNumberOfFirstLevelInNextPack);
                }
            }
            return nextLevel;
        }
    }
}

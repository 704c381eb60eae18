/*
 * Serializable per-level progress record extending LevelProgressData, with play and completion
 * counts, goal completion, saved grids and unlock state.
 */
using StemFramework.ConstructGame;
using System;

namespace PhotonLink.Data {
    [Serializable]
    public class PhotonLinkLevelProgressData : LevelProgressData
    {
        public int levelNum;
        public int playCount = 0;
        public int completedCount = 0;

        public bool goalSetCompleted;

        public SavedGridItemData[] savedGrids;
        public SavedGridItemData savedGrid;

        public bool unlocked;
    }
}

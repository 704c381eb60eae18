/*
 * Serializable containers for an array of achievement records, each with an id, title,
 * description, unlocked flag and research-token reward.
 */
using System;

namespace PlanetPlannersEmbeddedGameBridge.EmbeddedGame
{
    [Serializable]
    public class AchievementData
    {
        public int id;
        public string title;
        public string description;
        public bool unlocked;
        public int researchTokenReward;
    }

    [Serializable]
    public class EmbeddedGameSharedData
    {
        public AchievementData[] achievements;
    }

}

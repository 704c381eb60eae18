/*
 * Serializable container holding a single count of available research tokens.
 */
using System;

namespace PlanetPlannersEmbeddedGameBridge.PlanetPlanners
{
    [Serializable]
    public class PlanetPlannersSharedData
    {
        public int availableResearchTokens;
    }
}

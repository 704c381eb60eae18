/*
 * Defines the serializable records that describe levels, level packs, hints, challenges,
 * actuators, modifiers and light rays. GameLevelData is the root, with one array of packs and one
 * of levels. Packs point at their levels only through LevelUIData.levelNumber, and progress code
 * uses that number to look levels up. None of these classes does any work beyond a hint-model
 * lookup, level ordering and a light-ray copy.
 */
using System;
using UnityEngine;
using StemFramework.Utils;
using PhotonLink.GridItems;

namespace PhotonLink.Data 
{
    [Serializable]
    public class GameLevelData
    {
        /// <summary>
        /// Each pack lists its levels by number through LevelUIData. A pack's index in this array
        /// is the pack number that the progress and audio code use.
        /// </summary>
        public LevelPack[] packs;
        public LevelData[] levels;
    }

    [Serializable]
    public class HintData
    {
        public int rowIndex;
        public int colIndex;
        public LightModifierType type;
        public GridItemOrientation orientation;
        public PhotonType color;
        public LightShiftDirection shiftDirection;

        /// <summary>
        /// Maps the hint's modifier type to the matching hint prefab in GameAssetData. Any type
        /// without a case here returns null.
        /// </summary>
        public GameObject GetModel()
        {
            switch (type) {
                case LightModifierType.Reflector:
                    return GameAssetData.Instance.hintReflectivePrism;

                case LightModifierType.BeamSplitter:
                    return GameAssetData.Instance.hintBeamSplitterPrism;

                case LightModifierType.LightFilter:
                    return GameAssetData.Instance.hintLightFilter;

                case LightModifierType.LightShifter:
                    return GameAssetData.Instance.hintLightShifter;
            }

            return null;
        }
    }
    
    [Serializable]
    public class LevelData : IComparable<LevelData>
    {
        public string name;
        public int levelNumber;
        public TextAsset gridData;
        public LightModifierType[] availableLightModifiers;
        public GameObject tutorial;
        /// <summary>
        /// Starting unlock state. Progress initialization copies it only when the player has no
        /// saved entry for this level yet.
        /// </summary>
        public bool isUnlocked;
        public LevelChallengeSet levelChallengeSet;
        public HintData[] hintData;

        public GameObject gridFrame;
        public GameObject powerLines;
        public Vector3 cameraPosition;
        public float cameraSize;

        /// <summary>
        /// Orders levels by levelNumber, ascending. Sorting an array of levels puts level 3 before
        /// level 7, and two levels with equal numbers compare as equal.
        /// </summary>
        public int CompareTo(LevelData other)
        {
            if (levelNumber < other.levelNumber) {
                return -1;
            } else if (levelNumber == other.levelNumber) {
                return 0;
            } else {
                return 1;
            }
        }
    }

    [Serializable]
    public class LevelPack 
    {
        public string name;
        public int packNumber;
        /// <summary>
        /// Only levelNumber and a menu position are stored here. The level data itself lives in
        /// GameLevelData.levels.
        /// </summary>
        public LevelUIData[] levels;
        public BeamBotWaypointSet wayPointPath;
    }

    [Serializable]
    public class LevelUIData
    {
        public int levelNumber;
        public Vector3 levelSelectPosition;
    }

    [Serializable]
    public class LightActuatorData
    {
        public string name;
        public LightActuatorType type;
    }

    [Serializable]
    public class LightModifierData
    {
        public string name;
        public LightModifierType type;
    }

    [Serializable]
    public class LevelChallengeSet
    {
        public string name;
        public LevelChallenge[] challenges;
    }

    [Serializable]
    public class LevelChallenge
    {
        public LightModifierType type;
        public int modifierGoal;
    }

    [Serializable]
    public class LightRayData
    {
        public int intensity;
        public PhotonType photonType;

        public int photonCount;
        public float photonSpeed;
        public float photonInterval;
               
        public float wavelength;
        public float amplitude;
        public float wiggleSpeed;
        public GridItemOrientation orientation;

        /// <summary>
        /// Copies every field into a new instance, field by field. Assigning new values to the
        /// copy's fields leaves the source ray unchanged.
        /// </summary>
        public LightRayData Clone()
        {
            LightRayData ret = new LightRayData();

            ret.intensity = intensity;
            ret.photonType = photonType;

            ret.photonCount = photonCount;
            ret.photonSpeed = photonSpeed;
            ret.photonInterval = photonInterval;

            ret.wavelength = wavelength;
            ret.amplitude = amplitude;
            ret.wiggleSpeed = wiggleSpeed;
            ret.orientation = orientation;
            
            return ret;
        }
    }
}

/*
 * Controls the billboard shown over a level. SetLevelInfo finds the level's one-based position in
 * its pack and shows exactly one of three labels (locked, unlocked or completed) according to
 * saved progress. CheckForClick tells whether a ray hits the billboard. Awake hides the billboard
 * until ShowLevelInfo is called.
 */
using UnityEngine;

using PhotonLink.Data;

namespace PhotonLink.UI
{
    class GameLevelUI : MonoBehaviour
    {
        public GameObject billboard;
        public TextMesh lockedLevel; 
        public TextMesh unlockedLevel; 
        public TextMesh completeLevel;
        public Animation animator;

        public LevelData levelData { get; private set; }

        void Awake()
        {
            HideLevelInfo();
        }

        public void SetLevelInfo(LevelData level, int packNum)
        {
            levelData = level;

            // One-based position of the level in the pack: a match at i = 2 gives 3. If nothing
            // matches, the result is the pack's level count.
            int levelNum = 0;
            for (int i = 0; i < GameAssetData.Instance.gameLevelData.packs[packNum].levels.Length; i++)
            {
                levelNum++;
                
                if (level.levelNumber == GameAssetData.Instance.gameLevelData.packs[packNum].levels[i].levelNumber)
                {
                    break;
                }
            }

            // Progress is looked up by level number, not by position in the pack.
            PhotonLinkLevelProgressData progressData = ProgressManager.Instance.progressData.GetProgressData(level.levelNumber);

            // Check to see if the level has been unlocked...
            if (!progressData.unlocked)
            {
                lockedLevel.gameObject.SetActive(true);
                lockedLevel.text = "" + levelNum;
                completeLevel.gameObject.SetActive(false);
                unlockedLevel.gameObject.SetActive(false);
            }
            else
            {
                if (progressData.goalSetCompleted)
                {
                    completeLevel.gameObject.SetActive(true);
                    completeLevel.text = "" + levelNum;
                    lockedLevel.gameObject.SetActive(false);
                    unlockedLevel.gameObject.SetActive(false);
                }
                else
                {
                    unlockedLevel.gameObject.SetActive(true);
                    unlockedLevel.text = "" + levelNum;
                    completeLevel.gameObject.SetActive(false);
                    lockedLevel.gameObject.SetActive(false);
                }
            }
        }

        public bool CheckForClick(Ray ray, float distance)
        {
            // RaycastAll registers the click even when other colliders lie in front of the
            // billboard.
            RaycastHit[] hits = Physics.RaycastAll(ray, distance);
            foreach (RaycastHit hit in hits)
            {
                // Only a hit on the billboard's own collider counts.
                if (hit.collider.gameObject.Equals(billboard.gameObject))
                {
                    return true;
                }
            }

            return false;
        }

        public void ShowLevelInfo()
        {
            billboard.SetActive(true);
        }

        public void HideLevelInfo()
        {
            billboard.SetActive(false);
        }
    }
}

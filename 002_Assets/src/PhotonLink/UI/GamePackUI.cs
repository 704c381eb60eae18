/*
 * Drives one level pack in the level-select scene. It has a pack view, with a beacon showing
 * overall progress, and a level view, where planet objects are laid out along a path. SetPackInfo
 * picks and instantiates the beacon from saved progress. AddPlanet collects planets whose order
 * must match the pack's levels, and SetupPlanetMaterials attaches progress markers to them and
 * hides them. Click checks raycast against the pack or its planets, with _inPackUI gating only
 * pack clicks. SwitchToLevelUI shows planets, backgrounds and path lights and places BeamBot,
 * while SwitchToPackUI hides them again.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using PhotonLink.Data;
using PhotonLink.BeamBotStates;

namespace PhotonLink.UI
{
    internal class GamePackUI : MonoBehaviour
    {
        private const float DISTANCE_MAX_SCALE = 25;
        private const float DISTANCE_MIN_SCALE = 40;
        public GamePackBackground[] levelSelectBackgrounds;
        public GameObject levelPath;
        public GameObject[] pathLights;
        public GameObject beaconFullPower;
        public GameObject beaconSomePower;
        public GameObject beaconNoPower;
        public GameObject beaconLocked;
        public Animation beaconAnimation;
        public string beaconSlowSpinAnimation;
        public string beaconFastSpinAnimation;
        public float levelSelectBoundsBuffer;
        public bool isRotating;
        /// <summary>
        /// True while the pack view is shown. Only CheckForPackClick reads it.
        /// </summary>
        private bool _inPackUI = true;
        /// <summary>
        /// Entry i must line up with level i of the pack in both LevelPack.levels and the
        /// GameAssetData packs, since every loop here indexes them in parallel.
        /// </summary>
        private List<GameObject> _planets;
        /// <summary>
        /// Horizontal scroll range of the level view, written by SwitchToLevelUI. Its y and height
        /// are always 0.
        /// </summary>
        public Rect _levelScrollBoundingBox { get; private set; }
        public int packNumber
        {
            get;
            private set;
        }
        /// <summary>
        /// Starts in the pack-view state, with the path and backgrounds hidden until
        /// SwitchToLevelUI.
        /// </summary>
        private void Awake()
        {
            _planets = new List<GameObject>();
            levelPath.SetActive(false);
            foreach (GamePackBackground gpb in levelSelectBackgrounds)
            {
                gpb.gameObject.SetActive(false);			
            }

        }


        /////// Pack setup	  
        public void SetPackInfo(LevelPack lp)
        {
            packNumber = lp.packNumber;
            // A pack with no levels keeps allLocked and allCompleted true, so it gets the locked
            // beacon.
            bool someCompleted = false;
            bool allCompleted = true;
            bool allLocked = true;
            GameObject beacon = null;
            foreach (LevelUIData lud in lp.levels)
            {
                bool completed = false;
                PhotonLinkLevelProgressData plpd = ProgressManager.Instance.progressData.GetProgressData(lud.levelNumber);

                if (allLocked && plpd.unlocked)
                    allLocked = false;

                bool levelCompleted = plpd.goalSetCompleted;

                if (levelCompleted)
                    completed = true;
                else
                    allCompleted = false;

                // Handle someCompleted
                if (completed)
                    someCompleted = true;

                Debug.Log("pack number"+packNumber);
		
            }

            // Locked wins first, then all completed, then any completed. For example, three
            // unlocked levels with one goal set completed give the some-power beacon.
            if(allLocked)
            {
                beacon = Instantiate(beaconLocked);
            }
            else if (allCompleted)
            {
                beacon = Instantiate(beaconFullPower);
            }
            else if (someCompleted)
            {
                beacon = Instantiate(beaconSomePower);
            }
            else //all incomplete
            {
                beacon = Instantiate(beaconNoPower);
            }

            beacon.transform.parent = transform;
            // beaconAnimation now points at the new instance, replacing any Animation assigned in
            // the inspector; the spin methods act on it.
            beaconAnimation = beacon.GetComponentInChildren<Animation>();
		
        }

        public void AddPlanet(GameObject planet)
        {
            _planets.Add(planet);
        }

        public void SetupPlanetMaterials(LevelPack lp)
        {
            for (int i = 0; i < _planets.Count; i++)
            {
                GameObject planet = _planets[i];
                // Planet i is matched to lp.levels[i], so lp.levels needs at least as many entries
                // as there are planets.
                LevelData ld = LevelOrganizer.Instance.GetLevelData(lp.levels[i].levelNumber);

                // Only levels with a challenge set get a marker. On those planets the Shape child
                // is destroyed, and the marker's Animation becomes the click animator used by
                // PlayLevelClickEffect.
                if (ld.levelChallengeSet != null)
                {

                    GameObject levelMarker = Instantiate(GameUI.Instance.levelMarker);
                    PhotonLinkLevelProgressData plpd = ProgressManager.Instance.progressData.GetProgressData(ld.levelNumber);
                    // The marker material follows progress: locked is checked first, then goal set
                    // completed (full charge), and otherwise no charge.
                    if (!plpd.unlocked)
                        levelMarker.GetComponent<Renderer>().material = GameUI.Instance.powerLocked;
                    else if (plpd.goalSetCompleted)
                        levelMarker.GetComponent<Renderer>().material = GameUI.Instance.powerFullCharge;
                    else
                        levelMarker.GetComponent<Renderer>().material = GameUI.Instance.powerNoCharge;

                    levelMarker.transform.position = planet.transform.position;
                    levelMarker.transform.parent = planet.transform;

                    Destroy(planet.transform.Find("Shape").gameObject);

                    GameLevelUI glui = planet.GetComponent<GameLevelUI>();
                    glui.animator = levelMarker.GetComponent<Animation>();
                }

                // Every planet is hidden here and shown again by SwitchToLevelUI.
                planet.SetActive(false);
            }
        }

        public bool CheckForPackClick(Ray ray, float distance)
        {			
            if (!_inPackUI) return false;

            // Any hit on this object's own collider within distance counts, even when other
            // colliders are hit too.
            RaycastHit[] hits = Physics.RaycastAll(ray, distance);
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.gameObject.Equals(gameObject))
                {
                    Debug.Log("GamePackUI was hit");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the _planets index of the first planet found in the RaycastAll result, or -1
        /// when no hit is a planet. Unlike CheckForPackClick, it does not check _inPackUI.
        /// </summary>
        public int CheckForLevelClick(Ray ray, float distance)
        {
			RaycastHit[] hits = Physics.RaycastAll(ray, distance);
			foreach (RaycastHit hit in hits) 
			{
				int index = _planets.IndexOf (hit.collider.gameObject);
				if(index != -1)
				{	
                    Debug.Log("GamePackLevel was hit" + index);
					return index;
				}
			}
			return -1;
        }

        public void PlayLevelClickEffect(int levelIndex)
        {
            // Indexes at or above the planet count are ignored.
            if (_planets.Count <= levelIndex)
                return;

			_planets[levelIndex].GetComponent<GameLevelUI>().animator.Play();
        }

        public void RotationAccompanyments(bool inForeground)
        {
            // The slow spin always starts. In the foreground its speed is set back to 1, undoing
            // the speed 0 that StopRotationAccompanyments leaves in the background.
            isRotating = true;

            // Beacon
            if(beaconAnimation)
                beaconAnimation.Play(beaconSlowSpinAnimation);
			
            if (inForeground)
            {
                // Slow spin of wheel
                if (beaconAnimation != null)
                {
                    foreach (AnimationState state in beaconAnimation)
                    {
                        if (state.name.Equals(beaconSlowSpinAnimation))
                            state.speed = 1;
                    }
                }				
            }					
        }

        public void StopRotationAccompanyments(bool inForeground)
        {
            isRotating = false;

            if (beaconAnimation)
                beaconAnimation.Play(beaconSlowSpinAnimation);

            // In the background the slow spin is kept playing at speed 0 rather than stopped, so
            // the beacon holds its current pose.
            if (!inForeground)
            {
                if (beaconAnimation != null)
                {
                    
                    foreach (AnimationState state in beaconAnimation)
                    {
                        if (state.name.Equals(beaconSlowSpinAnimation))
                            state.speed = 0;
                    }					                    
                }
            }    
        }

        public void PlayEndPackAnimation()
        {
            beaconAnimation.Play(beaconFastSpinAnimation);
        }

        /// <summary>
        /// Walks the pack's level list in planet order and returns the position of levelNumber. A
        /// number that isn't found maps to 0, the first planet.
        /// </summary>
        public int LevelNumberToWayPointLevelIndex(int levelNumber)
        {
            for (int i = 0; i < _planets.Count; i++)
            {
                LevelUIData ld = GameAssetData.Instance.gameLevelData.packs[packNumber].levels[i];
                if (ld.levelNumber == levelNumber)
                    return i;
            }
            return 0;
        }

        public void MoveBackgroundParallax(Vector3 cameraPosition)
        {
            foreach (GamePackBackground uiBackground in levelSelectBackgrounds)
            {
                // Lerps from the origin toward the camera's x and y at the background's own depth.
                // A parallaxScale of 0 keeps it fixed and 1 follows the camera; for example, scale
                // 0.5 with camera x 10 puts it at x 5.
                Vector3 newPosition = Vector3.Lerp(new Vector3(0, 0, uiBackground.depth), new Vector3(cameraPosition.x, cameraPosition.y, uiBackground.depth), uiBackground.parallaxScale);
                uiBackground.transform.position = newPosition;
            }
        }

        public void SwitchToLevelUI()
        {
            _inPackUI = false;
            levelPath.SetActive(true);

            foreach (GamePackBackground uiBackground in levelSelectBackgrounds)
            {
                uiBackground.gameObject.SetActive(true);
            }

            // Extents start at zero, so the range always includes the pack origin. For example, x
            // offsets -4, 3 and 10 give min -4 and max 10, so the width is 14.
            Vector3 minPosition = Vector3.zero;
            Vector3 maxPosition = Vector3.zero;

            int selectedLevelIndex = 0;

            for (int i = 0; i < _planets.Count; i++)
            {
                LevelUIData ld = GameAssetData.Instance.gameLevelData.packs[packNumber].levels[i];
                GameObject planet = _planets[i];
                planet.SetActive(true);
                // Positions come from pack data as offsets from this pack's transform, and each
                // planet is turned 180 degrees about y.
                planet.transform.position = transform.position + ld.levelSelectPosition;
                planet.transform.eulerAngles = new Vector3(0, 180, 0);

                planet.GetComponent<GameLevelUI>().ShowLevelInfo();

                if (ld.levelSelectPosition.x < minPosition.x)
                    minPosition.x = ld.levelSelectPosition.x;
                else if (ld.levelSelectPosition.x > maxPosition.x)
                    maxPosition.x = ld.levelSelectPosition.x;

                if (ld.levelSelectPosition.y < minPosition.y)
                    minPosition.y = ld.levelSelectPosition.y;
                else if (ld.levelSelectPosition.y > maxPosition.y)
                    maxPosition.y = ld.levelSelectPosition.y;

                // The planet for GameManager's current level becomes the selection; with no match
                // the selection stays 0.
                if (ld.levelNumber == GameManager.Instance.CurrentLevelIndex)
                    selectedLevelIndex = i;
            }

            // Update bounding box
            _levelScrollBoundingBox = new Rect(minPosition.x + levelSelectBoundsBuffer,
                0,
                maxPosition.x - minPosition.x,
                0);

            // Handle teleporting to level
            if (selectedLevelIndex == 0)
            {
                // With selection 0, BeamBot teleports to index -1 and then travels to planet 0.
                BeamBot.Instance.LevelSelectTeleport(-1);
                BeamBot.Instance.LevelSelectTravel(selectedLevelIndex);
            }
            else if (selectedLevelIndex >= GameAssetData.Instance.gameLevelData.packs[packNumber].levels.Length || !GameManager.Instance.levelCompleted)
            {
                // If the index is past the pack, or GameManager does not report the level
                // completed, BeamBot appears at the selection without travelling.
                BeamBot.Instance.LevelSelectTeleport(selectedLevelIndex);
            }
            else if (!ProgressManager.Instance.progressData.IsLevelCompleted(GameManager.Instance.CurrentLevelIndex))
            {
                // GameManager reports the level completed but progress data does not record it, so
                // BeamBot starts on the previous planet and travels to the selection.
                BeamBot.Instance.LevelSelectTeleport(selectedLevelIndex - 1);
                BeamBot.Instance.LevelSelectTravel(selectedLevelIndex);
            }
            else
            {
                // Otherwise BeamBot is teleported to the selection and given a travel call to the
                // same index.
                BeamBot.Instance.LevelSelectTeleport(selectedLevelIndex);
                BeamBot.Instance.LevelSelectTravel(selectedLevelIndex);
            }

            // Handle Path Lights Display
            // First turn off all lights
            foreach (GameObject pathLight in pathLights)
            {
                // All lights go off first so lights from an earlier switch do not persist.
                pathLight.SetActive(false);
            }

            // Light up based on completed levels
            for (int i = 0; i < GameAssetData.Instance.gameLevelData.packs[packNumber].levels.Length; i++)
            {
                // Light i+1 marks level i completed. The loop stops at the first incomplete level
                // or when pathLights runs out, so only a leading run of completed levels lights
                // up. For example, with levels 1 and 2 completed and 3 not, lights 0, 1 and 2 are
                // on.
                int levelIndex = GameAssetData.Instance.gameLevelData.packs[packNumber].levels[i].levelNumber;
                if (ProgressManager.Instance.progressData.IsLevelCompleted(levelIndex) && pathLights.Length > i + 1)
                {
                    pathLights[i+1].SetActive(true);
                }
                else
                    break;
            }
            // Light 0 is on whenever the level view is shown, even with nothing completed, so
            // pathLights needs at least one entry.
            pathLights[0].SetActive(true);
            

            // Parallax
            MoveBackgroundParallax(Camera.main.transform.position);
        }
        /// <summary>
        /// Reverses the visibility set by SwitchToLevelUI and re-enables pack clicks. Path lights
        /// and BeamBot are left as they are.
        /// </summary>
        public void SwitchToPackUI()
        {
			_inPackUI = true;
            levelPath.SetActive(false);

            foreach (GamePackBackground uiBackground in levelSelectBackgrounds)
            {
                uiBackground.gameObject.SetActive(false);
            }

            for (int i = 0; i < _planets.Count; i++)
            {
                GameObject planet = _planets[i];
                planet.SetActive(false);
            }
        }
    }
}

/*
 * Drives the pack and level selection screen: a carousel of pack clusters, each made of a pack
 * planet and its level planets, that the player drags sideways in pack view, and a single cluster
 * whose camera the player pans in level view. OnEnter builds every cluster and panel and opens one
 * of the two views. The touch handlers route by _viewMode: pack drags become a fractional pack
 * offset in _pvScrollPercent, which RotatePacksToTarget animates to a whole pack, while level
 * drags move Camera.main directly. Two sound channels follow the scroll: a static loop that peaks
 * between packs, and pack music that dips there and resumes each tune where it left off.
 * Coroutines run on GameManager, so OnExit stops them all before it disposes panels, destroys
 * clusters and starts the final static fade.
 */
namespace PhotonLink.States
{
    using PhotonLink.Data;
    using PhotonLink.UI;
    using PhotonLink.Panels;

    using UnityEngine;
    using System.Collections;

    using StemFramework.Sound;
    using SchellGames.Framework.Utility;

    /// <summary>
    /// Selection screen state with three modes in _viewMode: pack (the carousel), level (one
    /// cluster with a panning camera) and endPack (a camera animation during which only the base
    /// touch handling runs).
    /// </summary>
    class LevelSelectState : PhotonLinkState
    {
        #region Member variables
        // CHANNEL VARS
        private const int PV_AUDIO_CHANNEL_STATIC = 1;
        /// <summary>
        /// Sound channel numbers passed to SoundManager: the static loop plays on 1 and pack music
        /// on 2, so each channel's volume is set on its own.
        /// </summary>
        private const int PV_AUDIO_CHANNEL_PACK = 2;

        /// <summary>
        /// Floor of the pack-view music volume: music scales from 0.6 for an untouched pack to 1.0
        /// for a complete one. It is also the overshoot limit past the last pack in
        /// PackTouchActive.
        /// </summary>
        private const float PV_PACK_INCOMPLETE_THRESHOLD = 0.6f;
        /// <summary>
        /// Fixed music volume scale used whenever the view is not pack view.
        /// </summary>
        private const float LV_PACK_INCOMPLETE_THRESHOLD = 0.8f;

        // LEVEL SCROLLING VARS
        private const float LV_SCROLL_SPEED = 0.015f;
        /// <summary>
        /// LV_SCROLL_SPEED turns each frame's level drag in pixels into camera units (100 px is 1.5
        /// units). LV_FLING_SPEED turns a fling speed in pixels per second into camera units per
        /// second (800 px/s is 4 units/s).
        /// </summary>
        private const float LV_FLING_SPEED = 0.005f;
        /// <summary>
        /// Minimum level-view fling speed, in pixels per second, as measured by LevelTouchEnd.
        /// </summary>
        private const float LV_FLING_THRESHOLD = 1f;

        // PACK VIEW VARS
        private const float PV_FLING_DETECT_INTERVAL = 0.3f;
        /// <summary>
        /// PV_FLING_DETECT_INTERVAL is the length of each fling sampling window and is used by both
        /// views. PV_FLING_THRESHOLD is measured in packs per second.
        /// </summary>
        private const float PV_FLING_THRESHOLD = 1f;
        /// <summary>
        /// Horizontal spacing of clusters in world units; one whole pack of scroll moves every
        /// cluster this far.
        /// </summary>
        private const float SPACE_BETWEEN_CLUSTERS = 30f;
        /// <summary>
        /// Its sine, about 0.866, sets how far each cluster is pushed back in z per unit of
        /// horizontal distance.
        /// </summary>
        private const float CLUSTER_CAROSEL_ANGLE = 60f;

        // LEVEL VIEW VARS
        private const float LV_TIME_BEFORE_FADE_OUT = 1.5f;

        // GENERAL VARS
        private const float CLUSTER_ROTATE_TIME = 1f;

        /// <summary>
        /// Level-view camera limits taken from the pack UI. x is the left edge and width the span;
        /// y is the top and height extends downward, which is how every clamp reads them.
        /// </summary>
        private Rect _lvScrollBounds;
        #endregion

        /// <summary>
        /// Builds the screen. The pack camera pose is set first, then the panel and clusters are
        /// created, and then the saved level index chooses which view opens.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            // Clearing the clip makes the first PlayPackMusic call start a track, because its
            // change test sees a new clip.
            _curMusicClip = null;
            _viewMode = ViewMode.pack;
            _scrollEnabled = true;
            // Opens on the pack GameManager last recorded; ShowLevelView writes this value back.
            _currentClusterPack = GameManager.Instance.CurrentPackIndex;
            _inLevelOutTransition = false;
            _isSliding = false;

            // Set camera settings for pack view
            Camera.main.transform.position = _PV_CAMERA_POSITION;
            Camera.main.transform.eulerAngles = _PV_CAMERA_EULER;
            GameUI.Instance.packSelectCameraSettings.AdjustCameraToSetting();

            // The state panel must exist before ShowLevelView, which may hide it, or ShowPackView,
            // which shows it.
            CreateLevelSelectStatePanel();
            SetupPacks();

            // A nonzero CurrentLevelIndex opens the level view of the current pack straight away.
            // The clusters are laid out first, and then ShowLevelView moves the focused one into
            // level position.
            if (GameManager.Instance.CurrentLevelIndex != 0)
            {
                // Update positions of packs in Pack View
                MovePacksToNextByOffset(0f);

                ShowLevelView();
            }
            else
            {
                // Update positions of packs in Pack View
                ShowPackView();
            }

        }

        #region Setup methods
        /// <summary>
        /// Instantiates one cluster per pack in gameLevelData. Each cluster gets a pack planet,
        /// whose prefab is chosen by pack index from GameUI.packStar, and one level planet per
        /// level; each level planet is registered with the pack planet's GamePackUI, which then
        /// sets up materials for the whole pack.
        /// </summary>
        void SetupPacks()
        {
            _packClusters = new GameObject[GameAssetData.Instance.gameLevelData.packs.Length];
            _packUIs = new GamePackUI[GameAssetData.Instance.gameLevelData.packs.Length];

            // Saved playback positions for PlayPackMusic, indexed by its music index (0 for the
            // background track, 1 to 4 for pack tunes). The array is sized packs*2+1.
            _packMusicTimes = new float[GameAssetData.Instance.gameLevelData.packs.Length * 2 + 1];

            for (int i = 0; i < GameAssetData.Instance.gameLevelData.packs.Length; i++)
            {
                LevelPack currentPack = GameAssetData.Instance.gameLevelData.packs[i];

                GameObject packCluster = GameObject.Instantiate(GameUI.Instance.packCluster);
                _packClusters[i] = packCluster;
                packCluster.name = "Pack Cluster " + i;

                GameObject planet = GameObject.Instantiate(GameUI.Instance.packStar[i]);
                planet.transform.parent = packCluster.transform;
                _packUIs[i] = planet.GetComponent<GamePackUI>();
                _packUIs[i].SetPackInfo(GameAssetData.Instance.gameLevelData.packs[i]);

                planet.tag = "beacon";

                for (int li = 0; li < currentPack.levels.Length; li++)
                {
                    GameObject levelPlanet = GameObject.Instantiate(GameUI.Instance.levelPlanet);
                    levelPlanet.transform.eulerAngles = Vector3.zero;
                    levelPlanet.transform.parent = packCluster.transform;
                    // Level data is looked up in LevelOrganizer by the level's global number, and
                    // the pack number is passed along with it.
                    levelPlanet.GetComponent<GameLevelUI>().SetLevelInfo(LevelOrganizer.Instance.GetLevelData(currentPack.levels[li].levelNumber), currentPack.packNumber);
                    planet.GetComponent<GamePackUI>().AddPlanet(levelPlanet);
                }

                planet.GetComponent<GamePackUI>().SetupPlanetMaterials(currentPack);

                // Initial layout: with _currentClusterPack 1, pack 0 goes to x 30 and pack 2 to x
                // -30, so higher indices lie toward -x. Here z keeps the sign of the index
                // difference; both OnEnter branches then lay the clusters out again through
                // MovePacksToNextByOffset.
                packCluster.transform.position = new Vector3((_currentClusterPack - i) * SPACE_BETWEEN_CLUSTERS, 0f, (_currentClusterPack - i) * SPACE_BETWEEN_CLUSTERS * Mathf.Sin(CLUSTER_CAROSEL_ANGLE * Mathf.Deg2Rad));
            }
        }

        #region Pack Set methods
        /// <summary>
        /// Lays the carousel out for a fractional scroll. Cluster i sits at x =
        /// (_currentClusterPack - i + percent) * 30 and is pushed to negative z by 0.866 * |x|, so
        /// the centred cluster is the one nearest the pack camera. Example: with current pack 1 and
        /// percent 0.5, pack 1 is at x 15 and pack 2 at x -15, halfway between; percent 1 brings
        /// pack 2 to the centre.
        /// </summary>
        void MovePacksToNextByOffset(float percent)
        {
            for (int i = 0; i < _packClusters.Length; i++)
            {
                GameObject packCluster = _packClusters[i];

                float xPos = (_currentClusterPack - i + percent) * SPACE_BETWEEN_CLUSTERS;
                packCluster.transform.position = new Vector3(xPos, 0, Mathf.Abs(xPos) * -Mathf.Sin(CLUSTER_CAROSEL_ANGLE * Mathf.Deg2Rad));
            }
        }
        #endregion

        #region Level Select Setup
        /// <summary>
        /// Switches to a single cluster. It is moved to (0, 0, 30) and turned 180 degrees, the
        /// camera gets the level settings and the pack UI switches to level mode. A pending beacon
        /// trigger then sends the view into the end-pack animation instead of normal level
        /// browsing.
        /// </summary>
        void ShowLevelView()
        {
            _packClusters[_currentClusterPack].transform.position = _LV_CLUSTER_POSITION;
            _packClusters[_currentClusterPack].transform.eulerAngles = _LV_CLUSTER_EULER;

            Camera.main.transform.eulerAngles = _LV_CAMERA_EULER;
            GameUI.Instance.levelSelectCameraSettings.AdjustCameraToSetting();

            GamePackUI planetUI = _packClusters[_currentClusterPack].GetComponentInChildren<GamePackUI>();

            // Recording the pack here lets a later OnEnter reopen on it.
            GameManager.Instance.CurrentPackIndex = _currentClusterPack;

            BeamBot.Instance.RequestLevelSelectState();

            planetUI.SwitchToLevelUI();

            // Must be read after SwitchToLevelUI and before MoveToLevelSelectCamera, which clamps
            // the camera to these bounds.
            _lvScrollBounds = planetUI._levelScrollBoundingBox;

            if (GameManager.Instance.UITriggers.TryTriggerBeaconActivate() == true)
            {
                // In endPack mode the state panel is hidden, touches reach only the base handlers,
                // and EndPackCameraAnimation later fades to white into ShowPackView.
                _viewMode = ViewMode.endPack;
                _levelSelectStatePanel.Hide(false);
                MoveToBeaconCamera();
                GameManager.Instance.StartCoroutine(EndPackCameraAnimation());
            }
            else
            {
                _viewMode = ViewMode.level;
                ShowLevelSelectionPanel(GameAssetData.Instance.gameLevelData.packs[_currentClusterPack]);
                MoveToLevelSelectCamera();
            }

            HidePackInfoPanel();

            GameManager.Instance.FadeFromColor(null, PanelAnimationType.custom2);
            // Music plays at full level-view volume. The static loop is given volume 0, so it
            // plays at 1 minus the pack's completion.
            PlayPackMusic(_currentClusterPack, 1f);
            PlayPackStaticLoop(_currentClusterPack, 0f);

            // NOTE: The pack unlocked achievement can be activated without entering Level Select, so to ensure the two
            // call this check in their respective LevelSelect methods.
            AchievementManager.Instance.CompletePackAchievement();

            GameManager.Instance.CurrentScreen = "Pack_" + _currentClusterPack;
            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PackEnter(_currentClusterPack));
            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ScreenShowed());
        }
        #endregion

        #region Pack Select Setup
        /// <summary>
        /// Returns to the carousel. Audio and panels are set first, then the focused cluster's
        /// rotation is reset and its UI switched back, and the camera returns to the pack pose.
        /// Every cluster is laid out again, and the info panel appears once the fade from colour
        /// completes.
        /// </summary>
        void ShowPackView()
        {
            PlayPackMusic(_currentClusterPack, 1f);
            PlayPackStaticLoop(_currentClusterPack, 0f);
            BeamBot.Instance.RequestNullState();
            _viewMode = ViewMode.pack;
            ShowPackSelectionPanel();
            ShowLevelSelectStatePanel();
            // Undoes the 180-degree turn that ShowLevelView applied.
            _packClusters[_currentClusterPack].transform.eulerAngles = Vector3.zero;
            GamePackUI planetUI = _packClusters[_currentClusterPack].GetComponentInChildren<GamePackUI>();
            planetUI.SwitchToPackUI();

            SetPackAnimationStates(_currentClusterPack);

            Camera.main.transform.position = _PV_CAMERA_POSITION;
            Camera.main.transform.eulerAngles = _PV_CAMERA_EULER;
            GameUI.Instance.packSelectCameraSettings.AdjustCameraToSetting();

            MovePacksToNextByOffset(0f);

            GameManager.Instance.FadeFromColor(ShowPackInfoPanel, PanelAnimationType.custom2);

            GameManager.Instance.CurrentScreen = "PackSelect";
            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ScreenShowed());

            // Left over from an end-pack animation, which fades into this method.
            if (_endPackParticleCelebration != null)
            {
                GameObject.Destroy(_endPackParticleCelebration);
            }
        }

        /// <summary>
        /// Starts rotation accompaniments on the focused pack and stops them on every other pack.
        /// </summary>
        void SetPackAnimationStates(int focusedIndex)
        {
            for (int i = 0; i < _packUIs.Length; i++)
            {
                if (i == focusedIndex)
                {
                    _packUIs[i].RotationAccompanyments(true);
                }
                else
                {
                    _packUIs[i].StopRotationAccompanyments(false);
                }
            }
        }
        #endregion
        #endregion

        #region Transition methods
        /// <summary>
        /// Animates the carousel from a partial scroll to a whole pack and then commits the new
        /// index. percent is the share of the move already covered toward index, and only the
        /// remaining share of CLUSTER_ROTATE_TIME (1 s) is used: starting from 0.3, the move takes
        /// 0.7 s. Pack input is blocked until the move finishes.
        /// </summary>
        IEnumerator RotatePacksToTarget(int index, float percent)
        {
            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PackSelect(index));

            _scrollEnabled = false;

            float totalTime = (1f - percent) * CLUSTER_ROTATE_TIME;
            float currentTime = 0f;
            float curPercent = percent;

            // direction is the signed index difference. The offset runs from percent*direction to
            // direction, which keeps the layout continuous with where the drag left it.
            int direction = index - _currentClusterPack;
            while (currentTime < totalTime)
            {
                currentTime += Time.deltaTime;
                // Eased share of the remaining distance: a curve value of 0 leaves percent at its
                // start, and a value of 1 reaches 1.
                percent = curPercent + GameUI.Instance.panelAnimationLibrary.GetAnimationCurve(PanelAnimationType.easeInOut).Evaluate(currentTime / totalTime) * (1f - curPercent);
                _pvScrollPercent = percent * direction;
                MovePacksToNextByOffset(_pvScrollPercent);

                // Crossfade weight: 0 at a whole pack and 1 halfway between packs, so 0.25 gives
                // 0.5. Static rises as music falls.
                float value = 1f - Mathf.Abs(Mathf.Abs(_pvScrollPercent) - 0.5f) * 2f;
                PlayPackStaticLoop(index, value);
                // Music follows whichever pack is nearest the centre.
                PlayPackMusic(Mathf.RoundToInt(_currentClusterPack + _pvScrollPercent), 1f - value);

                yield return null;
            }
            // Resetting the offset together with setting the new index leaves the layout formula
            // pointing at the same place.
            _pvScrollPercent = 0f;

            _currentClusterPack = index;
            _scrollEnabled = true;

            SetPackAnimationStates(_currentClusterPack);

            ShowPackInfoPanel();
            PlayPackMusic(_currentClusterPack, 1f);
        }

        /// <summary>
        /// Coasts the level camera after a fling. The target is the current x plus speed times
        /// _LV_FLING_DECEL_TIME, clamped to the scroll bounds; for example, a 500 px/s fling gives
        /// 2.5 units/s and a target 1.5 units away. Each frame, GetSmoothApproach eases the camera
        /// x toward the target for up to 0.6 s.
        /// </summary>
        IEnumerator SlideLevelSelectScreen(float pixelSpeed)
        {
            float speed = pixelSpeed * LV_FLING_SPEED;
            float time = 0f;
            _isSliding = true;

            Vector3 pos = Camera.main.transform.position;
            float target = Mathf.Clamp(pos.x + speed * _LV_FLING_DECEL_TIME, _lvScrollBounds.x, _lvScrollBounds.width + _lvScrollBounds.x);

            while (time < _LV_FLING_DECEL_TIME)
            {
                // LevelTouchBegan clears _isSliding, so a new touch stops the coast where it is.
                if (_isSliding == false) { yield break; }

                time += Time.deltaTime;

                Vector3 newPos = Camera.main.transform.position;
                newPos.x = MathHelper.GetSmoothApproach(newPos.x, target, _LV_FLING_DECEL_TIME, Time.deltaTime);
                _packUIs[_currentClusterPack].MoveBackgroundParallax(newPos);
                Camera.main.transform.position = newPos;
                yield return null;
            }
        }

        void BeaconActivate()
        {
            BeamBot.Instance.ActivateBeacon();
        }
        #endregion

        #region Input methods
        /// <summary>
        /// Touch events are routed by view mode; in endPack mode only the base handler runs.
        /// </summary>
        public override void OnTouchBeganHandler(Vector3 position)
        {
            base.OnTouchBeganHandler(position);

            if (_viewMode == ViewMode.pack)
            {
                PackTouchBegan(position);
            }
            else if (_viewMode == ViewMode.level)
            {
                LevelTouchBegan(position);
            }

        }

        public override void OnTouchActiveHandler(Vector3 position)
        {
            base.OnTouchActiveHandler(position);

            if (_viewMode == ViewMode.pack)
            {
                PackTouchActive(position);
            }
            else if (_viewMode == ViewMode.level)
            {
                LevelTouchActive(position);
            }
        }

        public override void OnTouchEndHandler(Vector3 position)
        {
            base.OnTouchEndHandler(position);

            if (_viewMode == ViewMode.pack)
            {
                PackTouchEnd(position);
            }
            else if (_viewMode == ViewMode.level)
            {
                LevelTouchEnd(position);
            }
        }

        #region Pack input methods
        /// <summary>
        /// Starts a pack drag unless a rotation is running. _pvLastTouch keeps the touch-down point
        /// for the whole drag, because PackTouchActive measures total movement from it.
        /// </summary>
        void PackTouchBegan(Vector3 position)
        {
            if (_scrollEnabled == false) { return; }

            _pvLastTouch = position;
            _pvFlingTimer1 = 0f;
            _pvFlingTimer2 = 0f;
            _pvScrollOffset = _pvScrollPercent;

            // A leftover offset means the carousel is between packs. In that case the drag counts
            // as scrolling at once, with no dead zone, and the offset carries over through
            // _pvScrollOffset.
            if (_pvScrollPercent != 0f)
            {
                _pvIsScrolling = true;
                _pvFlingStart1 = _pvScrollPercent;
                _pvFlingTimer1 = 0f;
                _pvFlingStart2 = _pvScrollPercent;
                // The second fling window starts 0.15 s behind the first. With 0.3 s windows, once
                // a drag has run 0.15 s the older window always covers at least 0.15 s of history.
                _pvFlingTimer2 = 0f - 0.15f;
                SoundManager.Instance.PlaySFXChannel(PV_AUDIO_CHANNEL_STATIC, GameAudio.Instance.radioTuning, 1f, true, 0f);
            }

            // Cleared here; PackTouchActive rebuilds it from the stored offset and the finger
            // movement.
            _pvScrollPercent = 0f;
            _pvInTouch = true;
        }

        /// <summary>
        /// Turns horizontal finger travel since touch-down into a pack offset, clamps it and lays
        /// out the carousel again. It also crossfades the audio and samples the fling windows.
        /// </summary>
        void PackTouchActive(Vector3 position)
        {
            if (_scrollEnabled == false) { return; }

            // Begins the drag here if the touch started while a rotation was blocking input.
            if (_pvInTouch == false)
            {
                PackTouchBegan(position);
            }

            float distanceMoved = position.x - _pvLastTouch.x;

            // A dead zone of 5% of screen width (50 px on a 1000 px screen) must be crossed before
            // the drag counts as scrolling; crossing it hides the pack info panel.
            if (_pvIsScrolling == false && Mathf.Abs(distanceMoved) > _PV_MIN_SCROLL_DETECT)
            {
                _pvIsScrolling = true;
                _pvFlingStart1 = _pvScrollPercent;
                _pvFlingTimer1 = 0f;
                _pvFlingStart2 = _pvScrollPercent;
                _pvFlingTimer2 = 0f - 0.15f;
                SoundManager.Instance.PlaySFXChannel(PV_AUDIO_CHANNEL_STATIC, GameAudio.Instance.radioTuning, 1f, true, 0f);
                HidePackInfoPanel();
            }

            if (_pvIsScrolling == true)
            {
                // One screen width of travel equals one pack, and dragging left gives a positive
                // offset toward higher indices. Example: on a 1000 px screen, a 300 px drag left
                // from rest gives 0.3.
                _pvScrollPercent = -distanceMoved / (_PV_SCROLL_BETWEEN_DISTANCE) + _pvScrollOffset;

                // Clamp pack edges on scroll
                if (_currentClusterPack + _pvScrollPercent < -0.4f)
                {
                    // The absolute position may reach 0.4 before the first pack and, with four
                    // packs, 3.4 (the pack count minus 0.6) past the last.
                    _pvScrollPercent = -0.4f - _currentClusterPack;
                }
                else if (_currentClusterPack + _pvScrollPercent > _packClusters.Length - PV_PACK_INCOMPLETE_THRESHOLD)
                {
                    _pvScrollPercent = _packClusters.Length - PV_PACK_INCOMPLETE_THRESHOLD - _currentClusterPack;
                }

                MovePacksToNextByOffset(_pvScrollPercent);

                // Update locked pack static audio
                // Fade out pack music at on and out swing
                _pvFlingTimer1 += Time.deltaTime;
                _pvFlingTimer2 += Time.deltaTime;

                // Each window restarts every 0.3 s and records the offset at that moment as its
                // fling start.
                if (_pvFlingTimer1 > PV_FLING_DETECT_INTERVAL)
                {
                    _pvFlingTimer1 = 0f;
                    _pvFlingStart1 = _pvScrollPercent;
                }

                if (_pvFlingTimer2 > PV_FLING_DETECT_INTERVAL)
                {
                    _pvFlingTimer2 = 0f;
                    _pvFlingStart2 = _pvScrollPercent;
                }

                // Same crossfade weight as RotatePacksToTarget: 0 at a whole pack, 1 halfway
                // between packs.
                float val = 1f - Mathf.Abs(Mathf.Abs(_pvScrollPercent) - 0.5f) * 2f;

                // Both channels follow the pack nearest the centre; for example, current pack 1
                // with offset 0.6 rounds to pack 2.
                PlayPackStaticLoop(Mathf.RoundToInt(_currentClusterPack + _pvScrollPercent), val);

                PlayPackMusic(Mathf.RoundToInt(_currentClusterPack + _pvScrollPercent), 1f - val);
            }
        }

        /// <summary>
        /// Settles a drag into a rotation, or treats a still touch as a tap on the centred pack.
        /// </summary>
        void PackTouchEnd(Vector3 position)
        {
            if (_scrollEnabled == false) { return; }

            // Snap if moving fast enough
            if (_pvIsScrolling == true)
            {
                bool doSnap = false;
                int direction = 0;

                // Speed is measured in packs per second over whichever window has more elapsed
                // time; if the two timers are equal, no fling is detected. Example: an offset
                // change of 0.4 over 0.25 s is 1.6 packs/s, which is above 1, so the carousel
                // snaps one pack in that direction.
                if (_pvFlingTimer1 > _pvFlingTimer2)
                {
                    if (Mathf.Abs(_pvScrollPercent - _pvFlingStart1) / _pvFlingTimer1 > PV_FLING_THRESHOLD)
                    {
                        doSnap = true;
                        direction = _pvScrollPercent - _pvFlingStart1 > 0 ? 1 : -1;
                    }
                }
                else if (_pvFlingTimer2 > _pvFlingTimer1)
                {
                    if (Mathf.Abs(_pvScrollPercent - _pvFlingStart2) / _pvFlingTimer2 > PV_FLING_THRESHOLD)
                    {
                        doSnap = true;
                        direction = _pvScrollPercent - _pvFlingStart2 > 0 ? 1 : -1;
                    }
                }

                // Folds the whole packs dragged past into the index, so current 0 with offset 1.7
                // becomes pack 2 with offset -0.3.
                if (Mathf.Abs(_pvScrollPercent) > 1f)
                {
                    _currentClusterPack += Mathf.RoundToInt(_pvScrollPercent);
                    _pvScrollPercent -= Mathf.RoundToInt(_pvScrollPercent);
                }

                if (doSnap)
                {
                    int target = _currentClusterPack + direction;

                    // A fling past either end falls back to the nearest-pack settle below.
                    if (target != Mathf.Clamp(target, 0, _packClusters.Length - 1))
                    {
                        doSnap = false;
                    }
                    else
                    {
                        // percent*direction is the progress already made toward the target. It is
                        // negative when the fling goes against the drag: an offset of 0.2 flung
                        // back gives -0.2 and a 1.2 s rotation.
                        GameManager.Instance.StartCoroutine(RotatePacksToTarget(target, _pvScrollPercent * direction));
                    }
                }

                // Settles on the nearest pack. An offset between 0 and 0.5 is re-expressed from
                // the neighbouring index so the rotation can run forward: current 1 with 0.3
                // becomes index 2 with 0.7 covered in direction -1, ending back at pack 1 with no
                // jump. An offset between 0.5 and 1 passes through unchanged.
                if (doSnap == false)
                {
                    int target = Mathf.Clamp(Mathf.RoundToInt(_currentClusterPack + _pvScrollPercent), 0, _packClusters.Length - 1);
                    float pvScrollPercent = _pvScrollPercent;
                    if (_pvScrollPercent > 0f && _pvScrollPercent < 0.5f)
                    {
                        pvScrollPercent = 1f - _pvScrollPercent;
                        _currentClusterPack += 1;
                    }
                    if (_pvScrollPercent < 0f && _pvScrollPercent > -0.5f)
                    {
                        pvScrollPercent = 1f + _pvScrollPercent;
                        _currentClusterPack -= 1;
                    }
                    // An offset below -0.5 keeps the index and passes its positive size: -0.7
                    // rotates onward from 0.7 of the way toward the lower pack.
                    if (_pvScrollPercent < -0.5f)
                    {
                        pvScrollPercent = -_pvScrollPercent;
                    }
                    GameManager.Instance.StartCoroutine(RotatePacksToTarget(target, pvScrollPercent));
                }
            }
            else // If not scrolling...
            {
                // Otherwise test for planet touch
                if (ProgressManager.Instance.progressData.IsPackUnlocked(_currentClusterPack))
                {
                    // Only an unlocked pack can be tapped. A hit reported by CheckForPackClick
                    // hides the pack panel and fades to black into ShowLevelView.
                    Ray ray = Camera.main.ScreenPointToRay(position);
                    GamePackUI planetUI = _packClusters[_currentClusterPack].GetComponentInChildren<GamePackUI>();
                    if (planetUI.CheckForPackClick(ray, 100f))
                    {
                        StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PackTap(_currentClusterPack));
                        SoundManager.Instance.PlaySFX(GameAudio.Instance.clickSFX);
                        HidePackSelectionPanel();
                        GameManager.Instance.FadeToBlack(ShowLevelView, PanelAnimationType.custom2);
                    }
                }
            }

            _pvIsScrolling = false;
            _pvInTouch = false;
        }
        #endregion

        #region Level input methods
        /// <summary>
        /// Records the touch-down point for the dead zone and both fling windows, which are offset
        /// by 0.15 s as in pack view, and stops any coast from SlideLevelSelectScreen.
        /// </summary>
        void LevelTouchBegan(Vector3 position)
        {
            _lvStartTouch = position;
            _lvLastTouch = position;

            _lvFlingStart1 = position.x;
            _lvFlingTimer1 = 0f;
            _lvFlingStart2 = position.x;
            _lvFlingTimer2 = 0f - 0.15f;
            _isSliding = false;
        }

        /// <summary>
        /// Pans the camera opposite to the finger by the movement since the previous frame, so a
        /// 100 px drag right moves it 1.5 units left. The camera moves from the first frame, even
        /// inside the dead zone; the scroll flag only decides whether the release counts as a tap.
        /// </summary>
        void LevelTouchActive(Vector3 position)
        {
            Vector3 moveDelta = (_lvLastTouch - position) * LV_SCROLL_SPEED;
            _lvLastTouch = position;

            Vector3 camPos = Camera.main.transform.position + new Vector3(moveDelta.x, moveDelta.y, 0f);

            // x is kept in [bounds.x, bounds.x + width] and y in [bounds.y - height, bounds.y].
            camPos.x = Mathf.Clamp(camPos.x, _lvScrollBounds.x, _lvScrollBounds.width + _lvScrollBounds.x);
            camPos.y = Mathf.Clamp(camPos.y, _lvScrollBounds.y - _lvScrollBounds.height, _lvScrollBounds.y);

            Camera.main.transform.position = camPos;

            _packUIs[_currentClusterPack].MoveBackgroundParallax(camPos);

            // Distance is measured in pixels from touch-down, and the flag stays set once the
            // threshold has been crossed.
            if (Vector3.Distance(_lvStartTouch, position) > _LV_MIN_SCROLL_DETECT)
            {
                _lvIsScrolling = true;
            }

            if (_lvIsScrolling)
            {
                _lvFlingTimer1 += Time.deltaTime;
                _lvFlingTimer2 += Time.deltaTime;

                // The level view reuses the pack view's 0.3 s window length, but records its fling
                // starts in pixels.
                if (_lvFlingTimer1 > PV_FLING_DETECT_INTERVAL)
                {
                    _lvFlingTimer1 = 0f;
                    _lvFlingStart1 = position.x;
                }

                if (_lvFlingTimer2 > PV_FLING_DETECT_INTERVAL)
                {
                    _lvFlingTimer2 = 0f;
                    _lvFlingStart2 = position.x;
                }
            }
        }

        /// <summary>
        /// A still touch is a level tap, and a moving release is checked for a fling. A pan event
        /// with the start and end x is logged either way.
        /// </summary>
        void LevelTouchEnd(Vector3 position)
        {
            if (_lvIsScrolling == false)
            {
                Ray ray = Camera.main.ScreenPointToRay(position);
                GamePackUI planetUI = _packClusters[_currentClusterPack].GetComponentInChildren<GamePackUI>();
                // -1 means no level planet was hit.
                int levelIndex = planetUI.CheckForLevelClick(ray, 100f);

                if (levelIndex != -1)
                {
                    // levelIndex is the level's slot within the pack; progress and GameManager use
                    // the level's global number instead.
                    int levelNum = GameAssetData.Instance.gameLevelData.packs[_currentClusterPack].levels[levelIndex].levelNumber;
                    if (ProgressManager.Instance.progressData.GetProgressData(levelNum).unlocked)
                    {
                        // Blocks a second tap while WaitForFadeToLevel is fading out.
                        if (!_inLevelOutTransition)
                        {
                            planetUI.PlayLevelClickEffect(levelIndex);
                            SoundManager.Instance.PlaySFX(GameAudio.Instance.clickSFX);
                            BeamBot.Instance.LevelSelectTravel(levelIndex);
                            GameManager.Instance.CurrentLevelIndex = levelNum;

                            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.LevelSelect(levelNum));

                            GameManager.Instance.StartCoroutine(WaitForFadeToLevel());
                        }
                    }
                }
            }
            else
            {
                bool doSnap = false;
                float detectFlingSpeed = 0f;

                if (_lvFlingTimer1 > _lvFlingTimer2)
                {
                    // Speed in pixels per second, positive when the finger moved left;
                    // SlideLevelSelectScreen turns that into rightward camera travel.
                    detectFlingSpeed = (_lvFlingStart1 - position.x) / _lvFlingTimer1;
                    if (Mathf.Abs(detectFlingSpeed) > LV_FLING_THRESHOLD)
                    {
                        doSnap = true;
                    }
                }
                else if (_lvFlingTimer2 > _lvFlingTimer1)
                {
                    detectFlingSpeed = (_lvFlingStart2 - position.x) / _lvFlingTimer2;
                    if (Mathf.Abs(detectFlingSpeed) > LV_FLING_THRESHOLD)
                    {
                        doSnap = true;
                    }
                }

                if (doSnap)
                {
                    GameManager.Instance.StartCoroutine(SlideLevelSelectScreen(detectFlingSpeed));
                }
            }

            _lvIsScrolling = false;

            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PackPan(_currentClusterPack, _lvStartTouch.x, position.x));
        }
        #endregion
        #endregion

        #region Button methods
        /// <summary>
        /// Fades to the title state. ShowPackSelectionPanel wires this handler up behind
        /// TryShowAchievementPlug.
        /// </summary>
        void OnPackBackButton()
        {
            Debug.Log("OnPackBackButton");

            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("BackPackSelect"));

            SoundManager.Instance.PlaySFX(GameAudio.Instance.clickSFX);
            GameManager.Instance.FadeToBlack(GameManager.Instance.RequestGameTitleState, PanelAnimationType.custom2);
            HidePackSelectionPanel();
        }

        /// <summary>
        /// Logs leaving the pack and fades back to pack view; ShowLevelSelectionPanel wires it up
        /// behind TryShowAchievementPlug.
        /// </summary>
        void OnLevelBackButton()
        {
            Debug.Log("OnLevelBackButton");

            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("BackLevelSelect"));
            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PackExit(_currentClusterPack));

            SoundManager.Instance.PlaySFX(GameAudio.Instance.clickSFX);
            GameManager.Instance.FadeToBlack(ShowPackView, PanelAnimationType.custom2);
            HideLevelSelectionPanel();
        }
        #endregion

        #region GUI methods
        /// <summary>
        /// Created only when the field is null; OnExit disposes the panel and clears the field.
        /// </summary>
        void CreateLevelSelectStatePanel()
        {
            if (_levelSelectStatePanel == null)
            {
                GameObject levelSelectStatePanel = GameObject.Instantiate(GameUI.Instance.levelSelectStatePanel);
                _levelSelectStatePanel = levelSelectStatePanel.GetComponent<LevelSelectStatePanel>();
            }
        }

        /// <summary>
        /// Shows the panel only when it is inactive and not mid-transition, so it is not shown
        /// again while it is visible or animating.
        /// </summary>
        void ShowLevelSelectStatePanel()
        {
            if (!_levelSelectStatePanel.gameObject.activeSelf && !_levelSelectStatePanel.transistionActive)
            {
                _levelSelectStatePanel.Show();
            }
        }

        /// <summary>
        /// Created on first use, with its back button routed through
        /// AchievementManager.TryShowAchievementPlug before OnLevelBackButton runs. Every call then
        /// shows the panel for the given pack.
        /// </summary>
        void ShowLevelSelectionPanel(LevelPack lp)
        {
            if (_levelSelectionPanel == null)
            {
                GameObject levelSelectionPanel = GameObject.Instantiate(GameUI.Instance.levelSelectionPanel);
                _levelSelectionPanel = levelSelectionPanel.GetComponent<LevelSelectionPanel>();
                _levelSelectionPanel.SetBackButtonCallback(delegate() { AchievementManager.Instance.TryShowAchievementPlug(OnLevelBackButton); } );
            }

            _levelSelectionPanel.Show(lp);
        }

        void HideLevelSelectionPanel()
        {
            _levelSelectionPanel.Hide();
        }

        /// <summary>
        /// The first call instantiates the panel without calling Show; later calls show the
        /// existing panel.
        /// </summary>
        void ShowPackSelectionPanel()
        {
            if (_packSelectionPanel == null)
            {
                GameObject packSelectionPanel = GameObject.Instantiate(GameUI.Instance.packSelectionPanel);
                _packSelectionPanel = packSelectionPanel.GetComponent<PackSelectionPanel>();
                _packSelectionPanel.SetBackCallback(delegate() { AchievementManager.Instance.TryShowAchievementPlug(OnPackBackButton); });
            }
            else
            {
                _packSelectionPanel.Show();
            }
        }

        void HidePackSelectionPanel()
        {
            if (_packSelectionPanel != null)
            {
                _packSelectionPanel.Hide(false);
            }
        }

        /// <summary>
        /// isHidden is kept in step with the panel so that HidePackInfoPanel hides it only once.
        /// The pack shown is always the current cluster pack.
        /// </summary>
        void ShowPackInfoPanel()
        {
            if (_packInformationPanel == null)
            {
                GameObject packInformationPanel = GameObject.Instantiate(GameUI.Instance.packInfoPanel);
                _packInformationPanel = packInformationPanel.GetComponent<PackInformationPanel>();
            }
            else
            {
                _packInformationPanel.Show();
            }

            _packInformationPanel.isHidden = false;
            _packInformationPanel.SetLevelPack(GameAssetData.Instance.gameLevelData.packs[_currentClusterPack]);
        }

        void HidePackInfoPanel()
        {
            if (_packInformationPanel != null && _packInformationPanel.isHidden == false)
            {
                _packInformationPanel.isHidden = true;
                _packInformationPanel.Hide(false);
            }
        }
        #endregion

        #region Level transition methods
        /// <summary>
        /// _inLevelOutTransition stays set while the fade to black runs and is cleared after this
        /// coroutine resumes; RequestGameLoadState is passed as the fade's callback.
        /// </summary>
        IEnumerator WaitForFadeToLevel()
        {
            _inLevelOutTransition = true;

            HideLevelSelectionPanel();
            SoundManager.Instance.PlaySFX(GameAudio.Instance.level_enter);
            yield return GameManager.Instance.FadeToBlack(GameManager.Instance.RequestGameLoadState, PanelAnimationType.custom3);

            _inLevelOutTransition = false;
        }
        #endregion

        #region Sound methods
        /// <summary>
        /// Chooses a track for a pack: locked packs and packs past the fourth get the background
        /// track at index 0, and unlocked packs 0 to 3 get their own tune at index 1 to 4. When the
        /// track changes, the paused position is saved under the old index and the new track
        /// resumes from its own saved position. Volume is the caller's value times a zone scale: in
        /// pack view 0.6 plus 0.4 times completion (a half-complete pack gives 0.8), otherwise 0.8.
        /// </summary>
        void PlayPackMusic(int packNum, float volume)
        {
            int idx = 0;
            AudioClip c = null;
            if (ProgressManager.Instance.progressData.IsPackUnlocked(packNum) == false)
            {
                idx = 0;
                c = GameAudio.Instance.spaceBackground;
            }
            else
            {
                switch (packNum)
                {
                    case 0:
                        idx = 1;
                        c = GameAudio.Instance.packTune01;
                        break;
                    case 1:
                        idx = 2;
                        c = GameAudio.Instance.packTune02;
                        break;
                    case 2:
                        idx = 3;
                        c = GameAudio.Instance.packTune03;
                        break;
                    case 3:
                        idx = 4;
                        c = GameAudio.Instance.packTune04;
                        break;
                    default:
                        idx = 0;
                        c = GameAudio.Instance.spaceBackground;
                        break;
                }
            }

            // A null _curMusicClip after OnEnter makes this condition true on the first call.
            if (_curMusicTimerIndex != idx || c != _curMusicClip)
            {
                _packMusicTimes[_curMusicTimerIndex] = SoundManager.Instance.PauseSFXChannel(PV_AUDIO_CHANNEL_PACK);
                SoundManager.Instance.PlaySFXChannel(PV_AUDIO_CHANNEL_PACK, c, 1f, true, _packMusicTimes[idx]);
                _curMusicClip = c;
            }

            float zoneVolume = 0f;
            if (_viewMode == ViewMode.pack)
            {
                zoneVolume = PV_PACK_INCOMPLETE_THRESHOLD + ProgressManager.Instance.progressData.PercentPackComplete(packNum) * (1f - PV_PACK_INCOMPLETE_THRESHOLD);
            } else {
                zoneVolume = LV_PACK_INCOMPLETE_THRESHOLD;
            }
            SoundManager.Instance.SetSFXChannelVolume(PV_AUDIO_CHANNEL_PACK, volume * zoneVolume);

            // Recorded last, so the next track change saves the position under this index.
            _curMusicTimerIndex = idx;
        }

        /// <summary>
        /// Calls PlaySFXChannel for the static loop on every call, then sets its volume to the
        /// larger of the caller's value and 1 minus completion. A complete pack is therefore silent
        /// at rest, while a 25% complete pack stays at 0.75.
        /// </summary>
        void PlayPackStaticLoop(int packNum, float volume)
        {
            SoundManager.Instance.PlaySFXChannel(PV_AUDIO_CHANNEL_STATIC, GameAudio.Instance.radioTuning, 1f, true, 0f);
            float completeVolume = 1f - ProgressManager.Instance.progressData.PercentPackComplete(packNum);
            SoundManager.Instance.SetSFXChannelVolume(PV_AUDIO_CHANNEL_STATIC, System.Math.Max(completeVolume, volume));
        }

        void StopPackMusic(int packNum, float volume)
        {
        }

        /// <summary>
        /// Fades the static loop along the curve and then stops it; the fade ends once the curve
        /// reaches 1 or more. Each fade takes a new _fadeID, and an older fade that sees a
        /// different ID exits, so only the latest fade drives the channel.
        /// </summary>
        IEnumerator FadeOutStaticLoop(AnimationCurve curve)
        {
            // Ensure that the full channel volume is back before fading out
            float maxVolume = 1f - ProgressManager.Instance.progressData.PercentPackComplete(_currentClusterPack);
            SoundManager.Instance.SetSFXChannelVolume(PV_AUDIO_CHANNEL_STATIC, maxVolume);

            _fadeID++;
            int curFade = _fadeID;

            float fadeScalar = 1f;
            float time = 0f;
            while (fadeScalar > 0f)
            {
                if (curFade != _fadeID) { yield break; }

                time += Time.deltaTime;

                fadeScalar = 1f - curve.Evaluate(time);
                SoundManager.Instance.SetSFXChannelVolume(PV_AUDIO_CHANNEL_STATIC, maxVolume * fadeScalar);

                yield return null;
            }

            SoundManager.Instance.SetSFXChannelVolume(PV_AUDIO_CHANNEL_STATIC, 0f);
            SoundManager.Instance.StopSFXChannel(PV_AUDIO_CHANNEL_STATIC);
        }

        /// <summary>
        /// Raises static from 0 along the curve until the curve reaches 1, then leaves it at full
        /// volume. It shares _fadeID with FadeOutStaticLoop, so starting either fade ends the loop
        /// of the other.
        /// </summary>
        IEnumerator FadeInStaticLoop(AnimationCurve curve)
        {
            // Ensure that channel is playing at vol 0 before fading in
            SoundManager.Instance.PlaySFXChannel(PV_AUDIO_CHANNEL_STATIC, GameAudio.Instance.radioTuning, 1f, true, 0f);

            _fadeID++;
            int curFade = _fadeID;

            float val = 0f;
            float time = 0f;
            while (val < 1f)
            {
                if (curFade != _fadeID) { yield break; }

                time += Time.deltaTime;

                val = curve.Evaluate(time);
                PlayPackStaticLoop(_currentClusterPack, val);

                yield return null;
            }

            PlayPackStaticLoop(_currentClusterPack, 1f);
        }
        #endregion

        #region Camera Fling methods
        /// <summary>
        /// Centres the level camera on the current level's levelSelectPosition x, with y and z set
        /// to 0 and the result clamped to the scroll bounds. If CurrentLevelIndex matches no level
        /// in the pack, the first level is used.
        /// </summary>
        public void MoveToLevelSelectCamera()
        {
            int levelClusterIdx = 0;
            for (int i = 0; i < GameAssetData.Instance.gameLevelData.packs[_currentClusterPack].levels.Length; i++)
            {
                if (GameAssetData.Instance.gameLevelData.packs[_currentClusterPack].levels[i].levelNumber == GameManager.Instance.CurrentLevelIndex)
                {
                    levelClusterIdx = i;
                    break;
                }
            }

            Vector3 camPos = GameAssetData.Instance.gameLevelData.packs[_currentClusterPack].levels[levelClusterIdx].levelSelectPosition;
            camPos = new Vector3(camPos.x, 0f, 0f);

            camPos.x = Mathf.Clamp(camPos.x, _lvScrollBounds.x, _lvScrollBounds.width + _lvScrollBounds.x);
            camPos.y = Mathf.Clamp(camPos.y, _lvScrollBounds.y - _lvScrollBounds.height, _lvScrollBounds.y);

            Camera.main.transform.position = camPos;
            _packUIs[_currentClusterPack].MoveBackgroundParallax(camPos);
        }

        /// <summary>
        /// Puts the camera at the origin for the end-pack animation and updates the parallax to
        /// match.
        /// </summary>
        public void MoveToBeaconCamera()
        {
            Vector3 camPos = new Vector3(0f, 0f, 0f);

            Camera.main.transform.position = camPos;
            _packUIs[_currentClusterPack].MoveBackgroundParallax(camPos);
        }
        #endregion

        #region End Pack Camera Animation Methods
        /// <summary>
        /// Plays the end-of-pack sequence. Celebration particles are parented to the pack UI, then
        /// the orthographic size and camera x and y follow three curves until the longest has run
        /// out. Afterwards the level panel is hidden if it exists, and the screen fades to white
        /// into ShowPackView, which destroys the particles.
        /// </summary>
        public IEnumerator EndPackCameraAnimation()
        {
            MoveToBeaconCamera();
            _packUIs[_currentClusterPack].PlayEndPackAnimation();

            _endPackParticleCelebration = GameObject.Instantiate(GameUI.Instance.endPackParticleCelebration);
            _endPackParticleCelebration.transform.parent = _packUIs[_currentClusterPack].transform;
            _endPackParticleCelebration.transform.localPosition = Vector3.zero;

            float timer = 0f;

            AnimationCurve ortho = GameUI.Instance.GetPanelAnimationCurve(PanelAnimationType.endPackZ);
            AnimationCurve xCurve = GameUI.Instance.GetPanelAnimationCurve(PanelAnimationType.endPackX);
            AnimationCurve yCurve = GameUI.Instance.GetPanelAnimationCurve(PanelAnimationType.endPackY);

            // A curve's length is the time of its last key; a curve with no keys counts as 0 s.
            float orthoLen = ortho.length == 0 ? 0f : ortho.keys[ortho.length - 1].time;
            float xLen = xCurve.length == 0 ? 0f : xCurve.keys[xCurve.length - 1].time;
            float yLen = yCurve.length == 0 ? 0f : yCurve.keys[yCurve.length - 1].time;

            while (timer <= orthoLen || timer <= yLen || timer <= xLen)
            {
                timer += Time.deltaTime;

                float size = ortho.Evaluate(timer);
                float y = yCurve.Evaluate(timer);
                float x = xCurve.Evaluate(timer);

                Camera.main.orthographicSize = size;
                Camera.main.transform.position = new Vector3(x, y, Camera.main.transform.position.z);

                yield return null;
            }

            if (_levelSelectionPanel != null) HideLevelSelectionPanel();
            StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PackExit(_currentClusterPack));
            GameManager.Instance.FadeToWhite(ShowPackView, PanelAnimationType.custom2);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reports every position as being on interactable GUI.
        /// </summary>
        public override bool IsTouchOnInteractableGUI(Vector3 position)
        {
            return true;
        }
        #endregion

        #region PhotonState Implementation
        public override void OnExit()
        {
            base.OnExit();

            if (_viewMode != ViewMode.pack)
            {
                // Send exit pack event, if not directly from Pack Select to Level Load
                StemFramework.Analytics.AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PackExit(_currentClusterPack));
            }

            // Stops every coroutine running on GameManager, not only this state's. The static
            // fade-out is started after this call so that it keeps running.
            GameManager.Instance.StopAllCoroutines();

            if (_packSelectionPanel != null)
            {
                _packSelectionPanel.Dispose();
                _packSelectionPanel = null;
            }

            if (_levelSelectionPanel != null)
            {
                _levelSelectionPanel.Dispose();
                _levelSelectionPanel = null;
            }

            if (_packInformationPanel != null)
            {
                _packInformationPanel.Dispose();
                _packInformationPanel = null;
            }

            if (_levelSelectStatePanel != null)
            {
                _levelSelectStatePanel.Dispose();
                _levelSelectStatePanel = null;
            }

            if (_endPackParticleCelebration != null)
            {
                GameObject.Destroy(_endPackParticleCelebration);
            }

            // The GamePackUI components live on children of these clusters, so _packUIs is cleared
            // along with them.
            foreach (GameObject g in _packClusters)
            {
                GameObject.Destroy(g);
            }
            _packClusters = null;

            _packUIs = null;
            BeamBot.Instance.RequestNullState();

            // Fade out static to save panel effects
            GameManager.Instance.StartCoroutine(FadeOutStaticLoop(GameUI.Instance.GetPanelAnimationCurve(PanelAnimationType.linear)));

        }
        #endregion

        #region Member variables
        // CONSTANT MEMBER VARIABLES
        // Pack View constants
        Vector3 _PV_CAMERA_POSITION = new Vector3(0f, 10f, 20f);
        /// <summary>
        /// Together with _PV_CAMERA_POSITION, this forms the pack-view camera pose: 25 degrees
        /// down, turned to look toward negative z at the carousel.
        /// </summary>
        Vector3 _PV_CAMERA_EULER = new Vector3(25f, 180f, 0);

        // Level Select constants
        Vector3 _LV_CLUSTER_POSITION = new Vector3(0f, 0f, 30f);
        /// <summary>
        /// In level view the focused cluster sits 30 units along z, turned 180 degrees, and the
        /// camera faces +z with zero rotation.
        /// </summary>
        Vector3 _LV_CLUSTER_EULER = new Vector3(0f, 180f, 0f);
        Vector3 _LV_CAMERA_EULER = new Vector3(0f, 0f, 0f);

        // Screen area hack constants
        float _PV_MIN_SCROLL_DETECT = Screen.width * 0.05f;
        /// <summary>
        /// Read from Screen.width when the state object is constructed, so these values do not
        /// follow later resolution changes. One screen width of drag equals one pack.
        /// </summary>
        float _PV_SCROLL_BETWEEN_DISTANCE = Screen.width;

        /// <summary>
        /// Level-view pan dead zone, in pixels from touch-down.
        /// </summary>
        float _LV_MIN_SCROLL_DETECT = Screen.width * 0.05f;
        float _LV_FLING_DECEL_TIME = 0.6f;                      // The time the fling will take to stop

        // General vars
        GameObject[] _packClusters = null;
        /// <summary>
        /// _packUIs[i] is the GamePackUI on cluster i's pack planet; both arrays are indexed by
        /// pack.
        /// </summary>
        GamePackUI[] _packUIs = null;

        float[] _packMusicTimes = null;
        /// <summary>
        /// Music index under which the current position is saved when the track next changes.
        /// </summary>
        int _curMusicTimerIndex = 0;
        AudioClip _curMusicClip = null;

        // Pack View variables
        ViewMode _viewMode = ViewMode.pack;
        /// <summary>
        /// Index of the centred pack; together with _pvScrollPercent it gives the carousel's
        /// fractional position.
        /// </summary>
        int _currentClusterPack = 0;

        bool _pvInTouch = false;
        /// <summary>
        /// False while RotatePacksToTarget runs; the pack touch handlers return early while it is
        /// false.
        /// </summary>
        bool _scrollEnabled = true;

        Vector3 _pvLastTouch = Vector3.zero;
        bool _pvIsScrolling = false;
        /// <summary>
        /// Offset in packs from the centred pack; positive values move toward higher indices.
        /// </summary>
        float _pvScrollPercent = 0f;
        /// <summary>
        /// Offset carried over from touch-down and added to the finger travel.
        /// </summary>
        float _pvScrollOffset = 0f;

        float _pvFlingTimer1 = 0f;
        /// <summary>
        /// Two staggered fling windows: each timer counts up to 0.3 s, and each start value is the
        /// offset at the timer's last reset.
        /// </summary>
        float _pvFlingTimer2 = 0f;

        float _pvFlingStart1 = 0f;
        float _pvFlingStart2 = 0f;

        // Level view variables
        Vector3 _lvStartTouch = Vector3.zero;
        Vector3 _lvLastTouch = Vector3.zero;
        bool _lvIsScrolling = false;
        bool _inLevelOutTransition = false;
        /// <summary>
        /// True while SlideLevelSelectScreen may still move the camera.
        /// </summary>
        bool _isSliding = false;

        float _lvFlingTimer1 = 0f;
        float _lvFlingTimer2 = 0f;

        float _lvFlingStart1 = 0f;
        float _lvFlingStart2 = 0f;

        GameObject _endPackParticleCelebration = null;

        /// <summary>
        /// Generation counter shared by the static fades; only the fade holding the latest value
        /// keeps running.
        /// </summary>
        int _fadeID = 0;

        #region Pack View GUI components
        PackSelectionPanel _packSelectionPanel = null;
        #endregion

        #region Level View GUI components
        LevelSelectionPanel _levelSelectionPanel = null;
        #endregion

        #region General GUI components
        PackInformationPanel _packInformationPanel = null;

        LevelSelectStatePanel _levelSelectStatePanel = null;
        #endregion

        #endregion
    }
}

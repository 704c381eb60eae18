/*
 * Runs a single puzzle level from entry to exit. OnEnter resets the per-level flags, sizes the
 * hint arrays from the level's hint data, builds the UI panels, restores saved modifiers onto the
 * grid and hands ShowHint to BeamBot. The three touch handlers share _selectedModifier,
 * _modifierTouched, _draggingModifier and _highlightedGridTile: a touch that begins on a modifier
 * becomes either a tap that rotates it or, once it moves past the drag threshold, a drag that ends
 * in placing or destroying it. Shelf buttons start a drag directly with a freshly spawned
 * modifier. Update turns a satisfied challenge into a one-time victory lap, waits for BeamBot to
 * finish celebrating, then opens the completion panel. OnExit disposes the panels and, if a next
 * level was chosen, moves the current level index to it.
 */
using UnityEngine;
using StemFramework.UI;
using PhotonLink.Data;
using PhotonLink.UI;
using StemFramework.Analytics;
using StemFramework.Sound;
using StemFramework;
using PhotonLink.Panels;
using PhotonLink.GridItems;
using PhotonLink.BeamBotStates;

namespace PhotonLink.States
{
    class GameRunningState : PhotonLinkState
    {
        #region Private Constants

        /// <summary>
        /// Length of _modifierModels. Shelf button indices 0 to 3 pick the reflective prism, beam
        /// splitter, filter and shifter, in the order OnEnter fills the array.
        /// </summary>
        private const int _MODIFIER_COUNT = 4;
        /// <summary>
        /// Screen-space distance a held modifier must move before a tap becomes a drag. For
        /// example, a touch that begins at (100, 100) and moves to (115, 120) has travelled exactly
        /// 25, so the drag starts, because the comparison uses &gt;=.
        /// </summary>
        private const float _GRID_DRAG_THRESHOLD = 25f;

        #endregion

        #region Private Members

        private int _modifierIndex = 0;
        /// <summary>
        /// Set when a shelf button spawns a modifier or when a held grid modifier passes the drag
        /// threshold. It is cleared at touch end. While it is set, OnTouchActiveHandler moves the
        /// selected object and lights the hovered tile.
        /// </summary>
        private bool _draggingModifier = false;
        /// <summary>
        /// The object being dragged, or the filter or shifter whose adjustment panel is open. It is
        /// cleared on placement, discard, panel pick or panel out-transition.
        /// </summary>
        private GameObject _selectedModifier = null;
        /// <summary>
        /// Horizontal plane through the grid origin. Screen rays are intersected with it to find
        /// where a dragged modifier sits in world space.
        /// </summary>
        private Plane _levelGridPlane;
        private GameObject[] _modifierModels = null;
        /// <summary>
        /// Screen position where the touch on a modifier began. The drag threshold is measured from
        /// this point.
        /// </summary>
        private Vector3 _modifierTouchedPosition = Vector3.zero;
        /// <summary>
        /// Set only when a touch begins on a LightModifier and cleared at touch end. It lets
        /// OnTouchActiveHandler tell a held modifier from an empty touch.
        /// </summary>
        private bool _modifierTouched = false;
        /// <summary>
        /// True from a shelf spawn until that modifier is placed. It ensures filter and shifter
        /// touched callbacks are registered once per new object. Restored modifiers get their
        /// callbacks in SwitchToCurrentGridState instead.
        /// </summary>
        private bool _newModifierCreated = false;
        /// <summary>
        /// Tile currently lit under the drag. It is unlit whenever the hover moves to another tile
        /// or to nothing, and on touch end.
        /// </summary>
        private GameObject _highlightedGridTile = null;
        /// <summary>
        /// Turned on at the start of the victory lap and kept on until replay. Every touch handler
        /// bails out or skips raycasting while it is set.
        /// </summary>
        private bool _levelCompleted = false;
        private TutorialPanel _tutorialPanel = null;
        private LightFilterPanel _lightFilterPanel = null;
        private LightShifterPanel _lightShifterPanel = null;
        private LevelCompletedPanel _levelCompletePanel = null;
        private LevelModifierUI _levelModifierUI = null;
        private LevelTitlePanel _levelTitlePanel = null;
        private GameRunningStatePanel _gameRunningStatePanel = null;
        /// <summary>
        /// One slot per entry in the level's hintData. A slot stays null until ShowHint reveals
        /// that hint.
        /// </summary>
        private Hint[] _currentHint = null;
        /// <summary>
        /// Parallel to _currentHint. Each slot holds the modifier currently standing on that hint's
        /// coordinates, or null.
        /// </summary>
        private LightModifier[] _modifierOnHint = null;
        private LevelGrid _levelGrid = null;

        /// <summary>
        /// Cleared as soon as the state starts leaving the level, which stops the per-frame
        /// efficiency update.
        /// </summary>
        private bool _isPlayingLevel = true;

        /// <summary>
        /// Separates the first completed frame, which does the one-time victory work, from later
        /// frames that only wait for BeamBot.
        /// </summary>
        private bool _onVictoryLap = false;
        /// <summary>
        /// Set only by the done button when the pack has another level. OnExit copies its
        /// levelNumber into CurrentLevelIndex.
        /// </summary>
        private LevelData _nextLevel = null;

        #endregion

        #region State Lifecycle Callbacks

        /// <summary>
        /// Flags are reset first so that a re-entered state does not inherit a finished victory
        /// lap. The hint arrays are sized before BeamBot receives the ShowHint callback, so any
        /// hint index it reports can be range-checked against them.
        /// </summary>
        public override void OnEnter()
        {
            GameManager.Instance.FadeFromColor(null, PanelAnimationType.custom2);

            _isPlayingLevel = true;

            _onVictoryLap = false;
            _levelCompleted = false;
            _nextLevel = null;

            // A level with zero hints gets empty arrays, so every hint loop below simply does
            // nothing.
            _currentHint = new Hint[GameManager.Instance.CurrentLevel.hintData.Length];
            _modifierOnHint = new LightModifier[GameManager.Instance.CurrentLevel.hintData.Length];

            // Make sure gameplay level are viewed in an orthographic fashion
            Camera.main.orthographic = true;
            GameManager.Instance.levelCompleted = false;

            PlayerInventory.Instance.StartLevelTracking();

            CreateLevelTitlePanel();
            CreateModifierShelfUI();
            CreateGameRunningStateUIPanel();

            // Filled in the same order as the shelf button indices passed to OnModifierButton.
            _modifierModels = new GameObject[_MODIFIER_COUNT];
            _modifierModels[0] = GameAssetData.Instance.reflectivePrism;
            _modifierModels[1] = GameAssetData.Instance.beamSplitterPrism;
            _modifierModels[2] = GameAssetData.Instance.lightFilter;
            _modifierModels[3] = GameAssetData.Instance.lightShifter;

            int index = GameManager.Instance.CurrentLevelIndex;

            _levelGrid = GameManager.Instance.levelGrid.GetComponent<LevelGrid>();
            // _levelGrid and the grid plane must exist before any drag, because OnModifierButton
            // and OnTouchActiveHandler project screen rays onto this plane.
            _levelGridPlane = new Plane(Vector3.up, _levelGrid.origin);

            SoundManager.Instance.PlaySFX(GameAudio.Instance.lightSourceSFX, 1f);

            // Resets the board and then respawns whatever modifiers the player had saved for this
            // level.
            SwitchToCurrentGridState();

            BeamBot.Instance.SetupBeamBotForLevel();
            // BeamBot invokes ShowHint when a hint prompt is revealed. ShowHint reads the index to
            // show back from BeamBot.HintIndex.
            BeamBot.Instance.SetupHintCallback(new BeamBotStates.BeamBotHintPromptState.HintRevealCallback(ShowHint));

            // The screen name is built from the analytics ID of the level index read above, so it
            // is logged before any level change.
            GameManager.Instance.CurrentScreen = "Level_" + AnalyticsEventList.Instance.GetAnalyticsLevelID(index);
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ScreenShowed());

            base.OnEnter();
        }

        public override void Update()
        {
            // Efficiency is refreshed every frame only while the level is still being played.
            // LoadNextLevel and LoadLevelSelect stop it.
            base.Update();

            if (_isPlayingLevel)
            {
                GameManager.Instance.UpdateEfficiency();
            }

            // Run code due for the victory lap
            if (!_levelCompletePanel && (GameManager.Instance.levelChallengeSatisfied || _levelCompleted))
            {
                // This block runs only until the completion panel exists. The first pass sets
                // _onVictoryLap and _levelCompleted, so the one-time work below happens once.
                // Because _levelCompleted stays true, the outer condition keeps holding even
                // though every touch clears levelChallengeSatisfied. Later frames only poll
                // BeamBot until its celebration ends.
                if (!_onVictoryLap)
                {
                    // Check if we were queued to play a beambot reaction
                    BeamBot.Instance.CheckForCompletedReaction();

                    // Hide any remaining hints
                    HideAllHints();

                    // Mark victory lap start
                    _onVictoryLap = true;
                    _levelCompleted = true;
                    // Disabling the running-state GUI and hiding it keeps its level-select and
                    // reset buttons out of reach during the victory lap.
                    _gameRunningStatePanel.guiEnable = false;

                    _gameRunningStatePanel.Hide(false);

                    // Four analytics events mark the solved level: solve, time spent, hints used
                    // and game end.
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.LevelSolved());
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.LevelSolvedMetricsTimeSpent());
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.LevelSolvedMetricsHintsUsed());
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.GameEnd());

                    // Play level win pipe frame animation
                    GameManager.Instance.levelGrid.GetComponent<LevelGrid>().gridFrame.GetComponent<FrameTemplate>().PlayPipeAnimation(1);

                    // The pipe animation plays with argument 1 for a win; OnReplayButtonClicked
                    // plays it with -1.
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.level_lightup, 1); //lightup sfx

                    
                    // The solved grid is saved while the board is still in its winning layout.
                    PlayerInventory.Instance.SaveGridData();
                }
                else
                {
                    if (BeamBot.Instance.IsFinishedCelebrating())
                    {
                        // Setting the shared completion flag hands over to the block below, which
                        // creates the completion panel on the same frame.
                        GameManager.Instance.levelCompleted = true;
                    }
                }
            }

            // Check for level completion
            if (GameManager.Instance.levelCompleted)
            {
                // The null check makes the success sound and panel creation happen once.
                // OnReplayButtonClicked clears the panel and the flags so that the sequence can
                // run again.
                if (!_levelCompletePanel)
                {
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.successSFX, 1);
                    CreateLevelCompletedPanel();
                }
            }

        }

        public override void OnTouchBeganHandler(Vector3 position)
        {
            // Stays true unless the touch lands on a modifier or on the shelf UI. Touches that hit
            // nothing, touches on other objects, and all touches during the victory lap are logged
            // as non-interactive.
            bool nonInteractiveTouch = true;

            // Every touch clears the satisfied-challenge flag. Once _levelCompleted is set, Update
            // no longer depends on this flag.
            GameManager.Instance.levelChallengeSatisfied = false;

            if (!_levelCompleted)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(position);

                // The ray is limited to 200 units. A hit on a LightModifier records it for a later
                // tap or drag decision; any other hit is offered to the shelf UI, which may start
                // a drag through OnModifierButton.
                if (Physics.Raycast(ray, out hit, 200))
                {
                    GameObject modifier = hit.transform.gameObject;
                    LightModifier lightModifier = modifier.GetComponent<LightModifier>();

                    if (lightModifier)
                    {
                        _selectedModifier = modifier;
                        _modifierTouchedPosition = position;
                        _modifierTouched = true;

                        nonInteractiveTouch = false;
                    }
                    else if (_levelModifierUI != null && _levelModifierUI.RegisterInput(ray))
                    {
                        nonInteractiveTouch = false;
                    }
                }
            }

            if (nonInteractiveTouch)
            {
                AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.TouchNonInteractive(position));
            }
        }

        /// <summary>
        /// The touch ends in one of three ways. A drag dropped on a valid tile places the modifier,
        /// possibly replacing another. Any other ended drag destroys the dragged modifier. A touch
        /// that never became a drag is treated as a tap that rotates the modifier under the finger.
        /// </summary>
        public override void OnTouchEndHandler(Vector3 position)
        {
            // As in OnTouchBeganHandler, the flag is cleared before the victory-lap check, so it
            // is cleared even when the handler then returns.
            GameManager.Instance.levelChallengeSatisfied = false;

            if (_levelCompleted)
            {
                // Prevent any other touch actions while in victory lap
                return;
            }

            // Cleared before any branch, so a drag or tap always ends the held state regardless of
            // outcome.
            _modifierTouched = false;

            if (_highlightedGridTile != null)
            {
                if (_highlightedGridTile.GetComponent<GridTile>().Lit)
                {
                    _highlightedGridTile.GetComponent<GridTile>().Lit = false;
                }
            }

            if (_draggingModifier)
            {
                _draggingModifier = false;

                if (_highlightedGridTile != null)
                {
                    GridTile tile = _highlightedGridTile.GetComponent<GridTile>();

                    if (tile)
                    {
                        LightWall lightWall = tile.GetComponentInChildren<LightWall>();
                        LightModifier currentLightMod = tile.GetComponentInChildren<LightModifier>();

                        AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierDragEnd(tile.RowIndex.ToString() + ", " + tile.ColIndex.ToString(), _selectedModifier.GetComponent<LightModifier>().Data.name));
                        AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierPlace (tile.RowIndex.ToString() + ", " + tile.ColIndex.ToString(), _selectedModifier.GetComponent<LightModifier>().Data.name));

                        // A drop is valid when the tile has no LightWall and is either vacant or
                        // already holds a modifier. The tile was only highlighted if it passed the
                        // hover test in OnTouchActiveHandler, which also rejects tiles holding
                        // static modifiers.
                        if ((currentLightMod != null || _highlightedGridTile.GetComponent<GridTile>().Vacant) && lightWall == null)
                        {
                            // A different modifier already on the tile is deactivated and
                            // destroyed with an effect and sound. If the modifier found there is
                            // the dragged object itself, it is left alone.
                            if (currentLightMod != null && !currentLightMod.gameObject.Equals(_selectedModifier))
                            {
                                currentLightMod.DeActivate();

                                // Spawn destroy effect
                                GameObject effect = GameObject.Instantiate(GameAssetData.Instance.destroyModifierEffect);
                                effect.transform.position = currentLightMod.transform.position;

                                // Destroy modifier
                                GameObject.Destroy(currentLightMod.gameObject);
                                SoundManager.Instance.PlaySFX(GameAudio.Instance.tool_reset, 1); //reset sfx
                                currentLightMod = null;
                            }

                            // The tile takes ownership of the dragged object, and the object's
                            // grid coordinates are synced to match the tile.
                            tile.AddModifier(_selectedModifier);
                            _selectedModifier.GetComponent<GridItem>().RowIndex = tile.RowIndex;
                            _selectedModifier.GetComponent<GridItem>().ColIndex = tile.ColIndex;

                            // Must run while _selectedModifier still points at the dropped object,
                            // because it compares that object's coordinates against each hint.
                            CheckHintStatusOnEnd();

                            // Only newly spawned filters and shifters get their touched callback
                            // here. A modifier moved from another tile keeps the callback it
                            // already had.
                            if (_selectedModifier.GetComponent<LightModifier>() is LightFilter)
                            {
                                if (_newModifierCreated)
                                {
                                    _selectedModifier.GetComponent<LightFilter>().SetLightFilterTouchedCallback(new LightFilter.LightFilterTouchedCallback(this.OnLightFilterTouched));
                                    _newModifierCreated = false;
                                }
                            }
                            else if (_selectedModifier.GetComponent<LightModifier>() is LightShifter)
                            {
                                if (_newModifierCreated)
                                {
                                    _selectedModifier.GetComponent<LightShifter>().SetLightShifterTouchedCallback(new LightShifter.LightShifterTouchedCallback(this.OnLightShifterTouched));
                                    _newModifierCreated = false;
                                }
                            }

                            // The placement is saved only for a valid current level. A grid
                            // modifier was removed from the save data when its drag began, so
                            // saving it here re-adds it at the new tile.
                            if (GameManager.Instance.IsCurrentLevelValid)
                            {
                                PlayerInventory.Instance.savedGridItemData.SaveGridItem(_selectedModifier.GetComponent<LightModifier>());
                            }
                            _selectedModifier = null;

                            UpdateHintLookAll();
                            // The light is recomputed starting from the drop tile.
                            GameManager.Instance._lightManager.RepathFromCoords(tile.RowIndex, tile.ColIndex);
                            _highlightedGridTile = null;
                            // Returning here skips the destroy path below, which handles every
                            // unsuccessful drop.
                            return;
                        }
                    }
                }
                else
                {
                    // With no highlighted tile, the drop is logged with a "-1" position and as a
                    // discard. A highlighted tile that fails the checks above also falls through
                    // to the destroy below, but without these three events.
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierDragEnd("-1", _selectedModifier.GetComponent<LightModifier>().Data.name));
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierPlace("-1", _selectedModifier.GetComponent<LightModifier>().Data.name));
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierDiscard(_selectedModifier.GetComponent<LightModifier>().Data.name));
                }

                // An ended drag that did not place the modifier deactivates it and destroys it
                // with an effect and sound. A grid modifier dropped this way was already removed
                // from the save data at drag start, so it does not come back on re-entry.
                _selectedModifier.GetComponent<GridItem>().DeActivate();

                // Spawn destroy effect
                GameObject destroyEffect = GameObject.Instantiate(GameAssetData.Instance.destroyModifierEffect);
                destroyEffect.transform.position = _selectedModifier.transform.position;

                // Destroy modifier
                GameObject.Destroy(_selectedModifier);
                SoundManager.Instance.PlaySFX(GameAudio.Instance.tool_reset, 1); //reset sfx
                _selectedModifier = null;
            }
            else
            {
                // Check if we are rotating a prism on grid
                RaycastHit hit;
                // This is the tap path: the ray is cast again at the release point, so only a
                // modifier still under the finger is rotated.
                Ray ray = Camera.main.ScreenPointToRay(position);

                if (Physics.Raycast(ray, out hit, 200))
                {
                    GameObject modifier = hit.transform.gameObject;
                    LightModifier lightModifier = modifier.GetComponent<LightModifier>();

                    if (lightModifier)
                    {
                        // A non-static modifier rotates, then the light is recomputed from its
                        // tile. Only prisms have their new orientation saved here; filters and
                        // shifters are saved when their panels report a choice.
                        if (!lightModifier.Static)
                        {
                            SoundManager.Instance.PlaySFX(GameAudio.Instance.rotateToolSFX, 1);
                            lightModifier.OnTouched();
                            GameManager.Instance._lightManager.RepathFromCoords(lightModifier.RowIndex, lightModifier.ColIndex);

                            // Save state
                            if (GameManager.Instance.IsCurrentLevelValid && (lightModifier is ReflectivePrism || lightModifier is BeamSplitterPrism))
                            {
                                PlayerInventory.Instance.savedGridItemData.SaveGridItem(modifier.GetComponent<LightModifier>());
                                // For a tapped filter or shifter the selection is kept. Their own
                                // touched callbacks rely on _selectedModifier being set when they
                                // open a panel.
                                _selectedModifier = null;
                            }
                        }
                        else
                        {
                            _selectedModifier = null;
                        }

                        // Hint visuals are refreshed after any tap on a modifier, including a
                        // static one.
                        UpdateHintLookAll();
                    }
                }
            }
        }

        /// <summary>
        /// While dragging, this moves the object and lights the tile under it. Otherwise it watches
        /// a held modifier for the move that turns a tap into a drag.
        /// </summary>
        public override void OnTouchActiveHandler(Vector3 position)
        {
            if (_levelCompleted)
            {
                // Prevent any other touch actions while in victory lap
                return;
            }

            if (_draggingModifier)
            {
                Ray ray = Camera.main.ScreenPointToRay(position);

                // Plane.Raycast always assigns the out distance, so the point below is where the
                // ray meets the grid plane. A ray parallel to the plane yields 0, which puts the
                // point at the ray origin.
                float distance = _levelGrid.cameraOrigin.y;
                _levelGridPlane.Raycast(ray, out distance);
                Vector3 spawnPosition = ray.GetPoint(distance);

                // Only x and z follow the finger. The height set at spawn or pickup is kept.
                _selectedModifier.transform.position = new Vector3(spawnPosition.x, _selectedModifier.transform.position.y, spawnPosition.z);

                GameObject hoveredTile = _levelGrid.GetTile(spawnPosition);

                // A tile is a valid drop target only if it exists, has no LightWall, and either is
                // vacant or holds a modifier that is not Static.
                if (hoveredTile != null && hoveredTile.GetComponentInChildren<LightWall>() == null && ((hoveredTile.GetComponentInChildren<LightModifier>() != null && !hoveredTile.GetComponentInChildren<LightModifier>().Static) || hoveredTile.GetComponent<GridTile>().Vacant))
                {
                    // Lighting is changed only when the hovered tile differs from the current one,
                    // so the same tile is not re-lit every frame. The previous tile is unlit
                    // first.
                    if (_highlightedGridTile != hoveredTile)
                    {
                        if (_highlightedGridTile != null)
                        {
                            _highlightedGridTile.GetComponent<GridTile>().Lit = false;
                        }

                        _highlightedGridTile = hoveredTile;
                        _highlightedGridTile.GetComponent<GridTile>().Lit = true;
                    }
                }
                else
                {
                    // Moving off any valid tile clears the highlight. A release at that point then
                    // takes the discard path in OnTouchEndHandler.
                    if (_highlightedGridTile != null)
                    {
                        _highlightedGridTile.GetComponent<GridTile>().Lit = false;
                        _highlightedGridTile = null;
                    }
                }
            }
            else if (_modifierTouched)
            {
                if (_selectedModifier != null)
                {
                    // Static modifiers can still be tapped, but they never start a drag.
                    if (!_selectedModifier.GetComponent<LightModifier>().Static)
                    {
                        float distance = (_modifierTouchedPosition - position).magnitude;

                        // For example, a touch that began at (200, 300) and is now at (210, 300)
                        // has moved 10 units, so it is still a tap. At (200, 325) it has moved 25
                        // units and the drag begins.
                        if (distance >=  _GRID_DRAG_THRESHOLD)
                        {
                            LightModifier lightModifier = _selectedModifier.GetComponent<LightModifier>();
                            lightModifier.OnPicked();
                            SoundManager.Instance.PlaySFX(GameAudio.Instance.tool_pickup, 1);
                            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierDragStart(lightModifier.Data.name, lightModifier.RowIndex.ToString() + ", " + lightModifier.ColIndex.ToString()));
                            // Clears any hint slot that recorded this modifier, before it leaves
                            // its tile.
                            CheckHintStatusOnPicked();

                            // The light is recomputed from the modifier's old tile so that the
                            // beam no longer passes through it during the drag.
                            GameManager.Instance._lightManager.RepathFromCoords(lightModifier.RowIndex, lightModifier.ColIndex);

                            // Save state (should result in an "un-slotted" modifier
                            if (GameManager.Instance.IsCurrentLevelValid)
                            {
                                PlayerInventory.Instance.savedGridItemData.RemoveGridItem(lightModifier);
                            }

                            // From the next touch-active call onward, the dragging branch above
                            // moves the object.
                            _draggingModifier = true;
                        }
                    }
                }
            }
        }

        #endregion

        #region UI Creation Methods

        private void CreateGameRunningStateUIPanel()
        {
            GameObject ui = GameObject.Instantiate(GameUI.Instance.gameRunningStatePanel);
            _gameRunningStatePanel = ui.GetComponent<GameRunningStatePanel>();

            // Level selection goes through the achievement plug first, so a pending achievement
            // can be shown before the level is left.
            _gameRunningStatePanel.SetLevelSelectCallback(delegate { AchievementManager.Instance.TryShowAchievementPlug(LoadLevelSelect); });
            _gameRunningStatePanel.SetResetLevelCallback(OnResetChallengeButton);
            _gameRunningStatePanel.guiEnable = true;
        }
        
        private void CreateModifierShelfUI()
        {
            GameObject modifierUI = GameObject.Instantiate(GameUI.Instance.levelModifierUI);
            _levelModifierUI = modifierUI.GetComponent<LevelModifierUI>();

            // All four shelf buttons share one handler, which receives the index into
            // _modifierModels.
            _levelModifierUI.SetMirrorCallback(OnModifierButton);
            _levelModifierUI.SetSplitterCallback(OnModifierButton);
            _levelModifierUI.SetFilterCallback(OnModifierButton);
            _levelModifierUI.SetShifterCallback(OnModifierButton);

            // Hook up the shelf UI to the grid frame
            GameObject gridFrame = GameManager.Instance.levelGrid.GetComponent<LevelGrid>().gridFrame;

            // If the grid has a frame, the shelf is parented to its ShelfHook child with zero
            // local offset and unit scale. Without a frame, the shelf keeps its instantiated
            // transform.
            if (gridFrame != null)
            {
                _levelModifierUI.transform.parent = gridFrame.transform.Find("ShelfHook");
                _levelModifierUI.transform.localPosition = Vector3.zero;
                _levelModifierUI.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        
        private void CreateLevelTitlePanel()
        {
            GameObject titlePanel = GameObject.Instantiate(GameUI.Instance.levelTitlePanel);
           _levelTitlePanel = titlePanel.GetComponent<LevelTitlePanel>();
        }

        /// <summary>
        /// Requires _selectedModifier to be a LightFilter. The only caller in this class,
        /// OnLightFilterTouched, checks that a modifier is selected.
        /// </summary>
        private void CreateLightFilterPanel()
        {
            PhotonType defaultColor = _selectedModifier.GetComponent<LightFilter>().ColorType;

            GameObject ui = GameObject.Instantiate(GameUI.Instance.lightFilterPanel);
            _lightFilterPanel = ui.GetComponent<LightFilterPanel>();

            _lightFilterPanel.SetDefaultColor(_selectedModifier.GetComponent<LightFilter>().ColorType);
            _lightFilterPanel.SetIncomingLight(_selectedModifier.GetComponent<LightFilter>().GetTargetInputLight());
            _lightFilterPanel.SetLightFilterColorPickedCallback(this.OnLightFilterColorPicked);
            // When the panel finishes hiding, both the panel field and the selection are cleared.
            // This also covers a panel closed without picking a colour.
            _lightFilterPanel.SetOutTransitionCompleteCallback(delegate
            {
                _lightFilterPanel = null;
                _selectedModifier = null;
            });

            BeamBot.Instance.CheckForFilterPanelOnReaction();

            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AdjustFilterStart(LightRay.PhotonTypeToString(defaultColor)));
        }

        private void CreateLightShifterPanel()
        {
            GameObject ui = GameObject.Instantiate(GameUI.Instance.lightShifterPanel);
            _lightShifterPanel = ui.GetComponent<LightShifterPanel>();

            // Requires _selectedModifier to be a LightShifter. OnLightShifterTouched calls this
            // only when a modifier is selected.
            LightShifter shifter = _selectedModifier.GetComponent<LightShifter>();

            _lightShifterPanel.SetShifter(shifter);
            _lightShifterPanel.SetLightShiftedCallback(this.OnLightShifted);
            // Mirrors the filter panel: clearing on out-transition is what releases the shifter
            // selection after OnLightShifted.
            _lightShifterPanel.SetOutTransitionCompleteCallback(delegate
            {
                _lightShifterPanel = null;
                _selectedModifier = null;
            });

            PhotonType startLight = _selectedModifier.GetComponent<LightShifter>().GetInputColor();
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AdjustShifterStart(LightRay.PhotonTypeToString(startLight)));
        }

        private void CreateLevelCompletedPanel()
        {
            GameObject ui = GameObject.Instantiate(GameUI.Instance.levelCompletePanel);
            _levelCompletePanel = ui.GetComponent<LevelCompletedPanel>();

            // Both completion buttons also pass through the achievement plug before acting.
            _levelCompletePanel.SetDoneCallback(delegate { AchievementManager.Instance.TryShowAchievementPlug(OnNextLevelButtonClicked); });
            _levelCompletePanel.SetReplayCallback(delegate { AchievementManager.Instance.TryShowAchievementPlug(OnReplayButtonClicked); });
        }

        #endregion

        #region UI Callbacks

        /// <summary>
        /// Modifier button callback
        /// </summary>
        /// <param name="modifier">The index of the modifier in the _modifierModels array</param>
        private void OnModifierButton(int modifier)
        {
            // Ignored while a drag is in progress, so a second shelf press cannot replace the
            // object being dragged.
            if (_draggingModifier) return;

            _modifierIndex = modifier;
            _draggingModifier = true;
            // Releasing the IMGUI hot control means the shelf button no longer holds the pointer
            // while the new object is dragged.
            GUIUtility.hotControl = 0;

            _selectedModifier = GameObject.Instantiate(_modifierModels[modifier]);
            // The collider is turned off so that physics raycasts pass through the new object
            // while it follows the pointer.
            _selectedModifier.GetComponent<Collider>().enabled = false;

            // The spawn point comes from Input.mousePosition, not from a touch position passed in,
            // because this is a button callback.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            float distance;
            _levelGridPlane.Raycast(ray, out distance);
            Vector3 spawnPosition = ray.GetPoint(distance);

            // The new object is placed at the ray's hit point on the grid plane. Its height is
            // raised by its renderer's half-height.
            _selectedModifier.transform.position = new Vector3(spawnPosition.x, _selectedModifier.GetComponent<Renderer>().bounds.extents.y, spawnPosition.z);

            // Marks this object as new, so OnTouchEndHandler registers its filter or shifter
            // callback on placement.
            _newModifierCreated = true;

            SoundManager.Instance.PlaySFX(GameAudio.Instance.tool_pickup, 1);
            // New modifiers log their drag start with "0" as the origin, while grid pickups log
            // their row and column.
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierDragStart(_selectedModifier.GetComponent<LightModifier>().Data.name, "0"));
        }

        /// <summary>
        /// Color picked callback for the filter
        /// </summary>
        /// <param name="colorType">The new color of the filter</param>
        private void OnLightFilterColorPicked(PhotonType colorType)
        {
            // The panel is disposed first, but the field is kept until the end because its
            // StartColor is read for the analytics event below.
            _lightFilterPanel.Dispose();
            _selectedModifier.GetComponent<LightFilter>().SetFilterType(colorType);

            // The light is recomputed from the filter's tile so that the new colour takes effect.
            GameManager.Instance._lightManager.RepathFromCoords(_selectedModifier.GetComponent<LightFilter>().RowIndex, _selectedModifier.GetComponent<LightFilter>().ColIndex);

            // Save state
            if (GameManager.Instance.IsCurrentLevelValid)
            {
                PlayerInventory.Instance.savedGridItemData.SaveGridItem(_selectedModifier.GetComponent<LightModifier>());
            }

            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AdjustFilterEnd(LightRay.PhotonTypeToString(_lightFilterPanel.StartColor), LightRay.PhotonTypeToString(colorType)));


            // Re-evaluates hints against the adjusted filter, since a hint may require a
            // particular setting at this spot.
            CheckHintSpecific(_selectedModifier.GetComponent<LightModifier>());

            // Both fields are cleared directly here, in addition to the panel's out-transition
            // callback doing the same.
            _lightFilterPanel = null;
            _selectedModifier = null;

            BeamBot.Instance.CheckForFilterPanelOffReaction();

            //start beambot color related clip here
            BeamBot.Instance.PlayColorAssociatedClip(colorType);
        }

        /// <summary>
        /// Touched delegate for the light filter object
        /// </summary>
        private void OnLightFilterTouched()
        {
            // Opens a panel only when none is open and a filter is selected. The tap path in
            // OnTouchEndHandler leaves the filter selected for exactly this purpose.
            if (_lightFilterPanel == null && _selectedModifier != null)
            {
                CreateLightFilterPanel();
            }
        }

        /// <summary>
        /// Light shifted delegate for the light shifter object
        /// </summary>
        /// <param name="shiftDirection">The shift direction chosen</param>
        private void OnLightShifted(LightShiftDirection shiftDirection)
        {
            // Unlike the filter handler, this one does not null _selectedModifier or the panel
            // field. That is left to the out-transition callback set in CreateLightShifterPanel,
            // so the selection and StartDirection stay readable for the steps below.
            _lightShifterPanel.Dispose();
            _selectedModifier.GetComponent<LightShifter>().SetShiftDirection(shiftDirection);
            GameManager.Instance._lightManager.RepathFromCoords(_selectedModifier.GetComponent<LightShifter>().RowIndex, _selectedModifier.GetComponent<LightShifter>().ColIndex);

            // Save state
            if (GameManager.Instance.IsCurrentLevelValid)
            {
                PlayerInventory.Instance.savedGridItemData.SaveGridItem(_selectedModifier.GetComponent<LightModifier>());
            }

            BeamBot.Instance.CheckForFilterPanelOffReaction();

            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AdjustShifterEnd(LightShifter.ShiftDirectionToString(_lightShifterPanel.StartDirection), LightShifter.ShiftDirectionToString(shiftDirection)));

            CheckHintSpecific(_selectedModifier.GetComponent<LightModifier>());
        }

        /// <summary>
        /// Touched delegate for the light shifter
        /// </summary>
        private void OnLightShifterTouched()
        {
            // Guarded like OnLightFilterTouched. The BeamBot panel-on reaction is called here
            // because CreateLightShifterPanel does not call it itself.
            if (_lightShifterPanel == null && _selectedModifier != null)
            {
                CreateLightShifterPanel();
                BeamBot.Instance.CheckForFilterPanelOnReaction();
            }
        }

        private void OnMenuButtonClicked()
        {
            LoadLevelSelect();
        }

        /// <summary>
        /// Both branches go to level select. The only difference is that a following level in the
        /// pack is stored in _nextLevel, which OnExit applies to CurrentLevelIndex.
        /// </summary>
        private void OnNextLevelButtonClicked()
        {
            LevelData nl = GameManager.Instance.NextLevelInPack;

            if (nl != null)
            {
                _nextLevel = GameManager.Instance.NextLevelInPack;
                LoadLevelSelect();
            }
            else
            {
                LoadLevelSelect();
            }
        }

        /// <summary>
        /// Restores the board for another attempt. It resets the scenario, plays the loss pipe
        /// animation, removes the completion panel and clears all three completion flags so that
        /// Update can detect a new solve.
        /// </summary>
        private void OnReplayButtonClicked()
        {
            // Reset the board first
            LevelGrid grid = GameManager.Instance.levelGrid.GetComponent<LevelGrid>();
            grid.ResetScenario();

            // Play level loss pipe frame animation
            grid.gridFrame.GetComponent<FrameTemplate>().PlayPipeAnimation(-1);

            // Close level completed panel
            _levelCompletePanel.Dispose();
            _levelCompletePanel = null;
            _onVictoryLap = false;
            _levelCompleted = false;
            GameManager.Instance.levelCompleted = false;

            // Level tracking restarts, so time and hint counts for the replay begin fresh.
            PlayerInventory.Instance.StartLevelTracking();

            BeamBot.Instance.BeamBotRestartLevel();

            // Every hint slot is hidden individually. HideAllHints is not used here, so the
            // BeamBot hint panel is left as it is.
            for (int i = 0; i < _currentHint.Length; i++)
            {
                HideHint(i);
            }

            // Re-enables and shows the running-state panel that was hidden at the start of the
            // victory lap.
            _gameRunningStatePanel.guiEnable = true;
            _gameRunningStatePanel.Show();

            GameManager.Instance.UpdateEfficiency();
        }

        public void OnDebugRefreshLight()
        {
            LevelGrid grid = GameManager.Instance.levelGrid.GetComponent<LevelGrid>();
            grid.RefreshLight();
        }

        /// <summary>
        /// Setting only the shared flag makes Update create the completion panel directly. The
        /// victory-lap block is skipped, because neither levelChallengeSatisfied nor
        /// _levelCompleted is set.
        /// </summary>
        private void OnLevelCompleteButton()
        {
            // Run victory lap code
            GameManager.Instance.levelCompleted = true;
        }

        /// <summary>
        /// Clears the board and wipes the saved modifiers, so a later SwitchToCurrentGridState
        /// restores an empty board.
        /// </summary>
        private void OnResetChallengeButton()
        {
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.LevelBoardCleared());

            GameManager.Instance.levelGrid.GetComponent<LevelGrid>().ResetScenario();
            SoundManager.Instance.PlaySFX(GameAudio.Instance.clear_board, 1); //clear board sfx

            // Blow away grid state once we reset board
            PlayerInventory.Instance.savedGridItemData.ResetGridItems();
            GameManager.Instance.UpdateEfficiency();
        }

        private void OnTutorialPanelClosed()
        {
            // The out-transition callback is registered before Dispose, so the field is cleared
            // only once the panel has finished hiding.
            _tutorialPanel.SetOutTransitionCompleteCallback(this.OnTutorialPanelTransitionComplete);
            _tutorialPanel.Dispose();
        }

        private void OnTutorialPanelTransitionComplete()
        {
            _tutorialPanel = null;
        }

        #endregion

        /// <summary>
        /// Resets the board, then rebuilds each saved modifier on its tile. Without saved data, the
        /// board is just left reset. For example, a saved item at row 2, column 3 is looked up by
        /// its key, parented to tile (2, 3), raised by half its renderer height, and registered
        /// with the tile.
        /// </summary>
        public void SwitchToCurrentGridState()
        {
            // Reset the level, and clear/respawn saved modifiers
            GameManager.Instance.levelGrid.GetComponent<LevelGrid>().ResetScenario();

            if (PlayerInventory.Instance.savedGridItemData == null)
            {
                return;
            }

            SavedGridItem[] items = PlayerInventory.Instance.savedGridItemData.savedGridItems;

            foreach (SavedGridItem item in items)
            {
                // Assumes each saved row and column maps to a tile on the current grid.
                GridTile tile = GameManager.Instance.levelGrid.GetComponent<LevelGrid>().GetTile(item.RowIndex, item.ColIndex).GetComponent<GridTile>();
                GameObject model = ItemLookup.GetItem(item.itemKey);
                model.transform.parent = tile.transform;
                model.transform.position = model.transform.parent.position + new Vector3(0, model.GetComponent<Renderer>().bounds.extents.y, 0);

                tile.AddModifier(model);
                model.GetComponent<GridItem>().RowIndex = tile.RowIndex;
                model.GetComponent<GridItem>().ColIndex = tile.ColIndex;
                // Restored modifiers are always made non-static, so the player can move and rotate
                // them again.
                model.GetComponent<LightModifier>().Static = false;

                // Restored filters and shifters get their touched callbacks here, because they
                // never pass through the new-modifier path in OnTouchEndHandler.
                if (model.GetComponent<LightModifier>() is LightFilter)
                {
                    model.GetComponent<LightFilter>().SetLightFilterTouchedCallback(new LightFilter.LightFilterTouchedCallback(this.OnLightFilterTouched));
                }
                if (model.GetComponent<LightModifier>() is LightShifter)
                {
                    model.GetComponent<LightShifter>().SetLightShifterTouchedCallback(new LightShifter.LightShifterTouchedCallback(this.OnLightShifterTouched));
                }
            }
        }

        #region Hints

        /// <summary>
        /// Reads the hint index chosen by BeamBot. It returns without action if that index is
        /// outside the hint arrays or the level's hintData. Otherwise it spawns that hint's model,
        /// stores its Hint component in the matching slot, counts one hint used, and asks BeamBot
        /// to enter its reveal state.
        /// </summary>
        public void ShowHint()
        {
            int hid = BeamBot.Instance.HintIndex;

            if (hid < 0 || hid >= _currentHint.Length)
                return;

            HintData[] allHints = GameManager.Instance.CurrentLevel.hintData;
            if (allHints == null || allHints.Length <= hid)
                return;

            GameObject arrow = GameObject.Instantiate(allHints[hid].GetModel());
            _currentHint[hid] = arrow.GetComponent<Hint>();
            _currentHint[hid].SetHintData(allHints[hid]);

            PlayerInventory.Instance.hintsUsed++;
            BeamBot.Instance.RequestHintRevealState();
        }

        /// <summary>
        /// Does nothing for an out-of-range index or an unrevealed slot. When the hint reports
        /// itself complete for the given modifier, BeamBot plays its hint-complete reaction.
        /// </summary>
        public void UpdateHintLook(LightModifier placingModifier, int index)
        {
            if (index < 0 || index >= _currentHint.Length)
                return;

            if (_currentHint[index] == null)
            {
                return;
            }

            bool complete = _currentHint[index].UpdateHintLook(placingModifier, false);

            if (complete)
            {
                BeamBot.Instance.CheckForHintCompleteReaction();
            }
        }

        /// <summary>
        /// Refreshes every slot with the modifier currently recorded on it. A null modifier means
        /// nothing stands on that hint.
        /// </summary>
        public void UpdateHintLookAll()
        {
            for (int i = 0; i < _currentHint.Length; i++)
            {
                UpdateHintLook(_modifierOnHint[i], i);
            }
        }

        /// <summary>
        /// Out-of-range or already-empty slots are ignored, so hiding the same hint twice is
        /// harmless.
        /// </summary>
        public void HideHint(int index)
        {
            if (index < 0 || index >= _currentHint.Length)
                return;

            if (_currentHint[index] != null)
            {

                GameObject.Destroy(_currentHint[index].gameObject);
                _currentHint[index] = null;
            }
        }

        /// <summary>
        /// Besides destroying every revealed hint, this closes BeamBot's hint panel. It runs at
        /// victory and when leaving the level.
        /// </summary>
        public void HideAllHints()
        {
            for (int i = 0; i < _currentHint.Length; i++)
            {
                HideHint(i);
            }

            //Make sure we close hint panel here
            BeamBot.Instance.HideHintPanel();
        }

        /// <summary>
        /// For each slot in order, it records the dropped modifier if it landed on that hint's
        /// coordinates, or clears the slot if that modifier was recorded there but landed
        /// elsewhere. The loop stops at the first unrevealed slot, so slots after it are not
        /// examined.
        /// </summary>
        public void CheckHintStatusOnEnd()
        {
            for (int i = 0; i < _currentHint.Length; i++)
            {
                if (_currentHint[i] == null)
                {
                    return;
                }

                if (_currentHint[i].CompareModifierCoordinates(_selectedModifier.GetComponent<LightModifier>()))
                {
                    _modifierOnHint[i] = _selectedModifier.GetComponent<LightModifier>();
                }
                else if (_selectedModifier.GetComponent<LightModifier>().Equals(_modifierOnHint[i]))
                {
                    _modifierOnHint[i] = null;
                }
            }
        }

        /// <summary>
        /// Uses the highlighted tile to preview the dragged modifier on a hint it hovers over, and
        /// shows each other slot with its recorded modifier. It requires _highlightedGridTile to be
        /// set and stops at the first unrevealed slot.
        /// </summary>
        public void CheckHintStatusOnActive()
        {
            for (int i = 0; i < _currentHint.Length; i++)
            {
                if (_currentHint[i] == null)
                {
                    return;
                }

                if (_currentHint[i].CompareTileCoordinates(_highlightedGridTile.GetComponent<GridTile>()))
                {
                    UpdateHintLook(_selectedModifier.GetComponent<LightModifier>(), i);
                }
                else
                {
                    UpdateHintLook(_modifierOnHint[i], i);
                }
            }
        }

        /// <summary>
        /// Clears any slot that recorded the picked-up modifier and refreshes it with null, so the
        /// hint shows as unfilled. This loop does not stop at unrevealed slots, because
        /// UpdateHintLook skips them itself.
        /// </summary>
        public void CheckHintStatusOnPicked()
        {
            for (int i = 0; i < _currentHint.Length; i++)
            {
                if (_selectedModifier.GetComponent<LightModifier>().Equals(_modifierOnHint[i]))
                {
                    _modifierOnHint[i] = null;
                    UpdateHintLook(_modifierOnHint[i], i);
                }
            }
        }

        /// <summary>
        /// Records and refreshes each hint whose coordinates match the adjusted modifier. It stops
        /// at the first unrevealed slot, like CheckHintStatusOnEnd.
        /// </summary>
        private void CheckHintSpecific(LightModifier lightModifier)
        {
            for (int i = 0; i < _currentHint.Length; i++)
            {
                if (_currentHint[i] == null)
                {
                    return;
                }

                if (_currentHint[i].CompareModifierCoordinates(lightModifier))
                {
                    _modifierOnHint[i] = lightModifier;
                    UpdateHintLook(_modifierOnHint[i], i);
                }
            }
        }
        #endregion

        /// <summary>
        /// Stops efficiency updates and hides hints right away. The grid is destroyed and the load
        /// state requested only inside the fade-to-black callback, once the screen is covered.
        /// </summary>
        public void LoadNextLevel()
        {
            _isPlayingLevel = false;

            HideAllHints();

            GameManager.Instance.FadeToBlack(delegate
            {
                _levelGrid.DestroyGrid();
                GameManager.Instance.RequestGameLoadState();
            }, PanelAnimationType.custom2);
        }

        public void DestoryGrid()
        {
            // Guarded by a null check, because OnExit clears _levelGrid.
            if (_levelGrid)_levelGrid.DestroyGrid();
        }

        public void LoadLevelSelect()
        {
            _isPlayingLevel = false;

            HideAllHints();

            // The LevelEnd event records whether the level was completed, read from
            // _levelCompleted, before the fade begins.
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.LevelEnd(_levelCompleted));

            GameManager.Instance.FadeToBlack(delegate
            {
                _levelGrid.DestroyGrid();
                GameManager.Instance.RequestLevelSelectState();
            }, PanelAnimationType.custom2);
        }

        /// <summary>
        /// The panels are checked in a fixed order and the first one that claims the touch wins. A
        /// touch over any open panel therefore counts as GUI and not as a grid interaction.
        /// </summary>
        public override bool IsTouchOnInteractableGUI(Vector3 position)
        {
            if (_lightFilterPanel != null && _lightFilterPanel.IsTouchOnInteractableGUI(position))
                return true;
            else if (_lightShifterPanel != null && _lightShifterPanel.IsTouchOnInteractableGUI(position))
                return true;
            else if (_levelCompletePanel != null && _levelCompletePanel.IsTouchOnInteractableGUI(position))
                return true;
            else if (_levelTitlePanel != null && _levelTitlePanel.IsTouchOnInteractableGUI(position))
                return true;
            else if (_gameRunningStatePanel != null && _gameRunningStatePanel.IsTouchOnInteractableGUI(position))
                return true;

            return false;
        }

        public override void OnExit()
        {
            // BeamBot is moved to its null state first, so it stops acting on hints or reactions
            // that are about to be cleared.
            BeamBot.Instance.RequestNullState();

            #region Cleanup

            // Only this state's references to the shared prefab assets are cleared; the prefabs
            // themselves are not destroyed.
            System.Array.Clear(_modifierModels, 0, _modifierModels.Length);
            _modifierModels = null;
            _currentHint = null;
            _modifierOnHint = null;

            // Every panel still alive is disposed and its field nulled, whatever path led to the
            // exit.
            if (_tutorialPanel != null)
            {
                _tutorialPanel.Dispose();
                _tutorialPanel = null;
            }

            if (_levelCompletePanel != null)
            {
                _levelCompletePanel.Dispose();
                _levelCompletePanel = null;
            }

            if (_lightFilterPanel != null)
            {
                _lightFilterPanel.Dispose();
                _lightFilterPanel = null;
            }

            if (_lightShifterPanel != null)
            {
                _lightShifterPanel.Dispose();
                _lightShifterPanel = null;
            }

            if (_levelTitlePanel != null)
            {
                _levelTitlePanel.Dispose();
                _levelTitlePanel = null;
            }

            if (_levelModifierUI != null)
            {
                _levelModifierUI.Dispose();
                _levelModifierUI = null;
            }

            if (_gameRunningStatePanel != null)
            {
                _gameRunningStatePanel.Dispose();
                _gameRunningStatePanel = null;
            }


            _levelGrid = null;

            // Any sound effects still playing are stopped, so level sounds do not continue into
            // the next state.
            SoundManager.Instance.StopSFX();


            // Set only when the done button found a following level. The current level index is
            // switched to that level as the state is left.
            if (_nextLevel != null)
            {
                GameManager.Instance.CurrentLevelIndex = _nextLevel.levelNumber;
            }

            #endregion

            base.OnExit();
        }
    }
}

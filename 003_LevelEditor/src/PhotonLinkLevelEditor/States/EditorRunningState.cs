/*
 * Handles editing once a grid is built. Mouse input selects tiles by raycast: a left click cycles
 * a tile's artifact, a left drag moves an artifact to another tile, and a right click opens a
 * modal artifact picker. The IMGUI pass shows the level name, row and column fields for resizing,
 * a save button and a way back to the start state. _tileData is the shared selection that Update,
 * the picker window and the alternate action all act on, and SelectTileData refreshes it before
 * each use. Leaving the state destroys the grid and clears it from the manager.
 */
using UnityEngine;
using StemFramework.IO;
using PhotonLinkLevelEditor.Data;

namespace PhotonLinkLevelEditor.States
{
    class EditorRunningState : PhotonLinkLevelEditorState
    {
        #region Members
        /// <summary>
        /// World units the camera moves per unit of scroll-wheel axis; scrolling up gives a
        /// positive axis and so lowers the camera, zooming in.
        /// </summary>
        float _scrollZoomModifier = 3.0f;

        bool _interactionPanelOpen = false;

        TileData _tileData = null;

        GameObject _dragArtifact = null;
        int _dragID = -1;

        int _interactionChoiceKey = 0;
        int _interactionLeft = -1;
        int _interactionRight = -1;
        string[] _interactionLeftOptions = null;
        string[] _interactionRightOptions = null;

        bool _isDragging = false;
        Vector2 _dragStart = Vector2.zero;
        /// <summary>
        /// Screen pixels the mouse must travel with the button held before a press on an artifact
        /// counts as a drag rather than a click.
        /// </summary>
        float _dragThreshold = 10f;

        /// <summary>
        /// Horizontal plane one unit up, matching the local offset SetArtifact gives artifacts, so
        /// a dragged artifact keeps roughly its resting height.
        /// </summary>
        Plane _dragPlane = new Plane(Vector3.up, Vector3.up);

        Vector2 _mouseClick;

        string _gridRowEditor;
        string _gridColEditor;
        #endregion

        #region State Functions
        public override void OnEnter()
        {
            base.OnEnter();

            _gridRowEditor = LevelEditorManager.Instance.levelGrid.GetDimensions().x.ToString();

            _gridColEditor = LevelEditorManager.Instance.levelGrid.GetDimensions().y.ToString();
        }

        public override void Update()
        {
            base.Update();

            // Opening the picker during a drag would reselect _tileData while it still refers to
            // the drag source.
            if (Input.GetMouseButtonUp(1))
            {
                if (!_isDragging && !_interactionPanelOpen)
                    OpenInteractionPanel(Input.mousePosition);
            }

            if (Input.GetMouseButtonDown(0))
            {
                if (!_interactionPanelOpen)
                {
                    // The start point is recorded only when the tile under the mouse has an
                    // artifact; otherwise the null checks below keep a drag from starting.
                    SelectTileData(Input.mousePosition);
                    if (_tileData != null && _tileData.tileArtifact != null)
                    {
                        _dragStart = Input.mousePosition;
                    }
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (!_interactionPanelOpen)
                {
                    // Once past the threshold the artifact is unparented so it can follow the
                    // cursor, and its type is remembered so it can be recreated at the drop
                    // target.
                    if (!_isDragging && _tileData != null && _tileData.tileArtifact != null && Vector2.Distance(Input.mousePosition, _dragStart) > _dragThreshold)
                    {
                        _isDragging = true;
                        _dragArtifact = _tileData.tileArtifact;
                        _tileData.tileArtifact.transform.parent = null;
                        _dragID = _tileData.artifactType;
                    }

                    if (_isDragging)
                    {
                        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        float distance;

                        _dragPlane.Raycast(ray, out distance);

                        _dragArtifact.transform.position = ray.GetPoint(distance);
                    }
                }
            }

            // The hotControl check keeps a release over an IMGUI control, such as a button or the
            // picker, from also acting on the grid.
            if (Input.GetMouseButtonUp(0) && GUIUtility.hotControl == 0)
            {
                if (_isDragging)
                {
                    // On drop, the source tile is reset to a normal tile, which also destroys the
                    // dragged object because the tile still references it. The tile under the
                    // cursor then receives the remembered type. A drop off the grid leaves the
                    // source as a normal tile.
                    _tileData.SetArtifact(TileArtifact.NORMAL_TILE);

                    SelectTileData(Input.mousePosition);

                    if (_tileData != null)
                    {
                        _tileData.SetArtifact(_dragID);

                        _dragArtifact = null;

                        _dragID = -1;
                    }

                    _isDragging = false;
                }
                else
                {
                    // A plain click cycles the tile under the cursor to its alternate artifact, or
                    // only closes the picker when it is open.
                    if (!_interactionPanelOpen)
                        PerformAlternateOperation();
                    else
                        CloseInteractionPanel();
                }
            }

            Camera.main.transform.position += new Vector3(0, -Input.GetAxis("Mouse ScrollWheel") * _scrollZoomModifier, 0);
        }

        public override void OnGUIUpdate()
        {
            base.OnGUIUpdate();

            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();

            GUILayout.Label("Level: " + LevelEditorManager.Instance.levelGrid.levelName);

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Rows");
            _gridRowEditor = GUILayout.TextField(_gridRowEditor);
            GUILayout.Label("Cols");
            _gridColEditor = GUILayout.TextField(_gridColEditor);
            int rows, cols;
            // The resize runs only when both fields parse as integers. The fields are then
            // refreshed from the grid so they show its actual size.
            if (GUILayout.Button("Change Grid Dimenisons") && int.TryParse(_gridRowEditor, out rows) && int.TryParse(_gridColEditor, out cols))
            {
                LevelEditorManager.Instance.levelGrid.ResizeGrid(rows, cols);

                _gridRowEditor = LevelEditorManager.Instance.levelGrid.GetDimensions().x.ToString();

                _gridColEditor = LevelEditorManager.Instance.levelGrid.GetDimensions().y.ToString();
            }
            GUILayout.EndHorizontal();

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Save"))
            {
                LevelEditorManager.Instance.levelGrid.SaveLevelData();
            }
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            if (GUI.Button(new Rect(0, Screen.height - 50, 100, 30), "Back to Menu"))
            {
                LevelEditorManager.Instance.RequestStartState();
            }

            if (_interactionPanelOpen)
            {
                // The window opens 10 pixels right of the click. The y value converts mouse
                // coordinates (origin bottom-left) to GUI coordinates (origin top-left) and is
                // capped so the 500-pixel window fits: on a 1080-pixel screen, a click at y = 100
                // gives min(980, 580) = 580.
                GUI.ModalWindow(0, new Rect(_mouseClick.x + 10, Mathf.Min(Screen.height - _mouseClick.y, Screen.height - 500), 300f, 500f), InterationPanel, "Artifact Selector");
            }
        }

        void InterationPanel(int windowID)
        {
            // The selection grid returns -1 until a button is pressed. The index then picks the
            // artifact for the selected tile in the same order as _interactionLeftOptions, and the
            // picker closes.
            _interactionLeft = GUI.SelectionGrid(new Rect(0, 25, 300, 475), _interactionLeft, _interactionLeftOptions, 2);

            if (_interactionLeft != -1)
            {
                switch (_interactionLeft)
                {
                    case 0:
                        _tileData.SetArtifact(TileArtifact.NORMAL_TILE);
                        break;
                    case 1:
                        _tileData.SetArtifact(TileArtifact.MISSING_TILE);
                        break;
                    case 2:
                        _tileData.SetArtifact(TileArtifact.LIGHT_EXIT);
                        break;
                    case 3:
                        _tileData.SetArtifact(TileArtifact.LIGHT_SOURCE_0);
                        break;
                    case 4:
                        _tileData.SetArtifact(TileArtifact.LIGHT_CORE);
                        break;
                    case 5:
                        _tileData.SetArtifact(TileArtifact.RELECTOR_0);
                        break;
                    case 6:
                        _tileData.SetArtifact(TileArtifact.SPLITTER_0);
                        break;
                    case 7:
                        _tileData.SetArtifact(TileArtifact.FILTER_RED);
                        break;
                    case 8:
                        _tileData.SetArtifact(TileArtifact.SHIFTER_UP);
                        break;
                    case 9:
                        _tileData.SetArtifact(TileArtifact.SWITCH_WHITE_1);
                        break;
                    case 10:
                        _tileData.SetArtifact(TileArtifact.SWITCH_RED_1);
                        break;
                    case 11:
                        _tileData.SetArtifact(TileArtifact.SWITCH_ORANGE_1);
                        break;
                    case 12:
                        _tileData.SetArtifact(TileArtifact.SWITCH_YELLOW_1);
                        break;
                    case 13:
                        _tileData.SetArtifact(TileArtifact.SWITCH_GREEN_1);
                        break;
                    case 14:
                        _tileData.SetArtifact(TileArtifact.SWITCH_BLUE_1);
                        break;
                    case 15:
                        _tileData.SetArtifact(TileArtifact.SWITCH_VIOLET_1);
                        break;
                    case 16:
                        _tileData.SetArtifact(TileArtifact.LIGHT_WALL);
                        break;
                    default:
                        break;
                }

                CloseInteractionPanel();
            }
        }

        void PerformAlternateOperation()
        {
            SelectTileData(Input.mousePosition);

            if (_tileData != null)
                _tileData.AlternateAction();

            _tileData = null;
        }

        /// <summary>
        /// The picker opens only over a tile; clearing the selection first means a miss leaves no
        /// stale tile. Choices are reset so that no option starts highlighted.
        /// </summary>
        void OpenInteractionPanel(Vector2 position)
        {
            _tileData = null;
            SelectTileData(position);

            if (_tileData == null)
                return;

            _mouseClick = position;

            _interactionPanelOpen = true;

            _interactionChoiceKey = 0;

            _interactionLeft = -1;

            _interactionRight = 0;

            _interactionLeftOptions = new string[] { 
                "Normal Tile",
                "Missing Tile",
                "Light Exit",
                "Light Source",
                "Light Core",
                "Reflector",
                "Splitter",
                "Filter",
                "Shifter",
                "Switch (White)",
                "Switch (Red)",
                "Switch (Orange)",
                "Switch (Yellow)",
                "Switch (Green)",
                "Switch (Blue)",
                "Switch (Violet)",
                "Light Wall"
            };

            _interactionRightOptions = null;
        }

        /// <summary>
        /// Scans hits within 100 units along the ray and keeps the first whose collider name
        /// contains "EditorGridTile". _tileData stays null if no hit matches.
        /// </summary>
        void SelectTileData(Vector3 position)
        {
            _tileData = null;

            RaycastHit[] hit;

            var ray = Camera.main.ScreenPointToRay(position);

            hit = Physics.RaycastAll(ray, 100f);

            for (int i = 0; i < hit.Length; i++)
            {
                if (hit[i].collider.name.Contains("EditorGridTile"))
                {
                    _tileData = hit[i].collider.gameObject.GetComponent<TileData>();

                    return;
                }
            }
        }

        void CloseInteractionPanel()
        {
            _interactionPanelOpen = false;
        }

        /// <summary>
        /// The grid is destroyed on every exit, so the load state always builds a fresh one.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            LevelEditorManager.Instance.levelGrid.Destroy();

            LevelEditorManager.Instance.levelGrid = null;
        }
        #endregion
    }
}

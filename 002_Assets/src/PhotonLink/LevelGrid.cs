/*
 * Builds the level's tile grid from the current level's text data, spawns its items, and tracks
 * light sources, exits, actuators, switches and walls for the light system. CreateGrid reads rows
 * of comma-separated item indices, lays tiles out from origin with padding, pairs switches with
 * walls, points the camera and starts every light source. At runtime, LightTile and GetTile map a
 * world position back to a tile by dividing by the tile pitch and use the row-major index row *
 * _colCount + col into _grid. DestroyGrid and ResetGrid tear the grid down and empty the lists,
 * while ResetScenario and RefreshLight restart the light without rebuilding tiles.
 */
using PhotonLink.Data;
using PhotonLink.GridItems;
using System.Collections.Generic;
using UnityEngine;

namespace PhotonLink
{
    internal class LevelGrid : MonoBehaviour
    {
        private List<GameObject> _lightSources = null;
        private List<LightActuator> _lightActuators = null;
        private List<LightExit> _lightExits = null;
        private List<LightSwitch> _lightSwitches = null;
        private List<LightWall> _lightWalls = null;


        public float rowPadding;
        public float colPadding;

        public Vector3 origin;
        public Vector3 cameraOrigin;
        public Vector3 lookAngle;

        /// <summary>
        /// All tiles share this world height.
        /// </summary>
        private const float _GRID_Y = 0;

        /// <summary>
        /// Measured from the tile renderer in CreateGrid; while it is zero, TileWidth and
        /// TileHeight equal the padding alone.
        /// </summary>
        private float _actualTileWidth = 0;
        private float _actualTileHeight = 0;
        private int _rowCount;
        private int _colCount;
        /// <summary>
        /// Set by DestroyGrid so LightTile ignores rays arriving while tiles are destroyed;
        /// ResetGrid clears it.
        /// </summary>
        private bool _gridDestroyImminent = false;

        public GameObject gridFrame
        {
            get;
            private set;
        }

        /// <summary>
        /// Row-major tile list at index row * _colCount + col, where row 0 is built from the last
        /// text line.
        /// </summary>
        private List<GameObject> _grid = null;

        public List<GameObject> GetGridItems()
        {
            // Returns the live list, not a copy.
            return _grid;
        }

        private void Awake()
        {
            _grid = new List<GameObject>();
            _lightActuators = new List<LightActuator>();
            _lightExits = new List<LightExit>();
            _lightSources = new List<GameObject>();
            _lightSwitches = new List<LightSwitch>();
            _lightWalls = new List<LightWall>();
        }

        public void DestroyGrid()
        {
            _gridDestroyImminent = true;

            // Entries are nulled but the list keeps its length until ResetGrid; items parented to
            // a tile are destroyed along with it.
            for (int i = 0; i < _grid.Count; i++)
            {
                Destroy(_grid[i]);
                _grid[i] = null;
            }

            if(gridFrame != null)
            {
                Destroy(gridFrame);
                gridFrame = null;
            }
        }

        public void ResetGrid()
        {
            _grid.Clear();
            _lightActuators.Clear();
            _lightExits.Clear();
            _lightSources.Clear();
            _lightSwitches.Clear();
            _lightWalls.Clear();
            _gridDestroyImminent = false;
        }

        public void ResetScenario()
        {
            // Walks tiles backwards and removes only non-static modifiers: OnPicked releases their
            // rays before Destroy, and the tile is marked empty. Static modifiers and other items
            // stay.
            for (int i = _grid.Count - 1; i >= 0; i--)
            {
                GridTile gridTile = _grid[i].GetComponent<GridTile>();
                if (gridTile.GridItem != null)
                {
                    LightModifier lightModifier = gridTile.GridItem.GetComponent<LightModifier>();
                    if (lightModifier != null && !lightModifier.Static)
                    {
                        lightModifier.OnPicked();
                        Destroy(lightModifier.gameObject);
                        gridTile.Vacant = true;
                        gridTile.GridItem = null;
                    }
                }
            }
            foreach (LightExit lightExit in _lightExits)
            {
                lightExit.TurnOffImmediate();
            }
            foreach (GameObject lightSource in _lightSources)
            {
                LightSource source = lightSource.GetComponent<LightSource>();
                if (source != null)
                {
                    source.RefreshLight();
                }
            }

            // The light manager is pointed at this grid again before its sources are set up.
            GameManager.Instance._lightManager.SetLevelGrid(this);
            GameManager.Instance._lightManager.SetupLevelLightSources();
        }

        public void RefreshLight()
        {
            // Unlike ResetScenario, this keeps every placed modifier, static or not, and only
            // deactivates it, along with exits and actuators, before the sources restart.
            for (int i = _grid.Count - 1; i >= 0; i--)
            {
                GridTile gridTile = _grid[i].GetComponent<GridTile>();
                if (gridTile.GridItem != null)
                {
                    LightModifier lightModifier = gridTile.GridItem.GetComponent<LightModifier>();
                    if (lightModifier != null)
                    {
                        lightModifier.DeActivate();
                    }
                }
            }
            foreach (LightExit lightExit in _lightExits)
            {
                lightExit.TurnOffImmediate();
            }
            foreach (LightActuator lightActuator in _lightActuators)
            {
                lightActuator.DeActivate();
            }
            foreach (GameObject lightSource in _lightSources)
            {
                LightSource source = lightSource.GetComponent<LightSource>();
                if (source != null)
                {
                    source.RefreshLight();
                }
            }

            GameManager.Instance._lightManager.SetupLevelLightSources();
        }

        public void CreateGrid()
        {
            // ResetGrid only clears the tracking lists and the flag; it does not destroy tiles.
            if (_grid.Count > 0)
            {
                ResetGrid();
            }

            string jsonString = GameManager.Instance.CurrentLevel.gridData.text;
            // TrimEnd drops trailing whitespace so no empty last row is parsed.
            string[] rows = jsonString.TrimEnd().Split('\n');
            
            _rowCount = rows.Length;

            for (int i = 0; i < rows.Length; i++)
            {
                // Text is read bottom-up so the last line becomes row 0 at origin.z: with three
                // lines, i = 0 reads rows[2] and i = 2 reads rows[0].
                string[] cols = rows[(rows.Length - 1) - i].Split(',');
                // This is overwritten on each row, so it ends as the length of the first text
                // line; row-major indexing needs every row to have that length.
                _colCount = cols.Length;
                for (int j = 0; j < cols.Length; j++)
                {
                    var gridDataItem = cols[j];
                    // Each cell is an ItemLookup index; a negative value leaves the tile empty.
                    var gridItemPrefabIndex = int.Parse(gridDataItem);

                    //create the grid tile
                    GameObject go = Instantiate(GameAssetData.Instance.gridTile);
                    go.name = "tile" + i + j;
                    go.GetComponent<GridTile>().RowIndex = i;
                    go.GetComponent<GridTile>().ColIndex = j;

                    _actualTileWidth = go.GetComponent<Renderer>().bounds.size.x;
                    _actualTileHeight = go.GetComponent<Renderer>().bounds.size.z;

                    // For example, tile width 1, colPadding 0.1 and j = 3 give posX = origin.x +
                    // 3.3; rows step along z the same way.
                    float posX = origin.x + j * (_actualTileWidth + colPadding);
                    float posZ = origin.z + i * (_actualTileHeight + rowPadding);

                    go.transform.position = new Vector3(posX, _GRID_Y, posZ);
                    go.transform.parent = this.transform;

                    // The tile is added before the empty-cell check, so _grid holds one tile per
                    // cell.
                    _grid.Add(go);

                    //create the grid item
                    GameObject gridItem = null;
                    GridItem item = null;

                    if (gridItemPrefabIndex < 0)
                    {
                        continue;
                    }

                    gridItem = ItemLookup.GetItem(gridItemPrefabIndex);
                    item = gridItem.GetComponent<GridItem>();

                    // as yields null for other types, and Unity's object-to-bool conversion turns
                    // that into false.
                    if (item as LightSource) //light source is treated as a modifier but needs to be tracked for its LightStart
                    {
                        _lightSources.Add(gridItem);
                    }
                    else if (item is LightExit)
                    {
                        _lightExits.Add(gridItem.GetComponent<LightExit>());
                    }
                    else if (item as LightActuator) //input sensitive
                    {
                        _lightActuators.Add(gridItem.GetComponent<LightActuator>());
                        // A LightSwitch is also an actuator, so it goes into both _lightActuators
                        // and _lightSwitches.
                        if (gridItem.GetComponent<LightActuator>() as LightSwitch)
                        {
                            _lightSwitches.Add(gridItem.GetComponent<LightSwitch>());
                        }
                    }
                    else if (item is LightWall)
                    {
                        LightWall wall = gridItem.GetComponent<LightWall>();
                        // Only walls with a positive id are paired with switches, but every wall
                        // tile gets the static material.
                        if (wall.id > 0)
                        {
                            _lightWalls.Add(wall);
                        }
                        go.GetComponent<GridTile>().SetStaticTexture();
                    }

                    gridItem.GetComponent<GridItem>().RowIndex = i;
                    gridItem.GetComponent<GridItem>().ColIndex = j;

                    gridItem.transform.parent = go.transform;
                    // Raised by half the collider height so the item rests on the tile surface.
                    gridItem.transform.localPosition = new Vector3(0, gridItem.GetComponent<Collider>().bounds.extents.y, 0);
                    go.GetComponent<GridTile>().GridItem = gridItem;
                    go.GetComponent<GridTile>().Vacant = false;

                    if (item is LightModifier)
                    {
                        // Static modifiers are marked with the static material.
                        if ((item as LightModifier).Static == true)
                        {
                            go.GetComponent<GridTile>().SetStaticTexture();
                        }
                    }
                }
            }

            //setup the camera for the new scene
            Camera.main.transform.eulerAngles = lookAngle;
            // Camera position and orthographic size come from the level, while the viewing angle
            // comes from this component's lookAngle.
            Camera.main.transform.position = GameManager.Instance.CurrentLevel.cameraPosition;
            Camera.main.orthographicSize = GameManager.Instance.CurrentLevel.cameraSize;

            //setup frame for grid
            if (GameManager.Instance.CurrentLevel.gridFrame != null)
            {
                // The frame is created at the prefab's own position, not relative to the grid;
                // LinkSwitchesAndWalls parents power lines under it.
                gridFrame = Instantiate(GameManager.Instance.CurrentLevel.gridFrame, GameManager.Instance.CurrentLevel.gridFrame.transform.position, Quaternion.identity);
            }

            // Linking runs after every item exists and before any source starts, so switches have
            // their walls first.
            LinkSwitchesAndWalls();

            for (int i = 0; i < _lightSources.Count; i++)
            {
                _lightSources[i].GetComponent<LightSource>().StartLight(PhotonType.White);
            }

            GameManager.Instance.RequestGameRunningState();

        }

        /// <summary>
        /// Pairs switches with walls by sorted order: after Sort, the i-th switch drives the i-th
        /// wall, so the ordering defined by their comparers decides the pairing. A count mismatch
        /// logs an error and links nothing.
        /// </summary>
        private void LinkSwitchesAndWalls()
        {
            //show power lines
            bool powerSourcesPresent = false;
            GameObject linesBase = null;
            // When the level has power lines, each switch also gets the child named "powerLine"
            // followed by its id.
            if (GameManager.Instance.CurrentLevel.powerLines)
            {
                linesBase = Instantiate(GameManager.Instance.CurrentLevel.powerLines);
                linesBase.transform.parent = gridFrame.transform;
                linesBase.transform.localPosition = Vector3.zero;
                powerSourcesPresent = true;
            }

            _lightSwitches.Sort();
            _lightWalls.Sort();

            if (_lightSwitches.Count != _lightWalls.Count)
            {
                Debug.LogError("There is a mismatch between walls and switches count! They should be equal!");
                return;
            }

            for (int i = 0; i < _lightSwitches.Count; i++)
            {
                if (powerSourcesPresent)
                {
                    _lightSwitches[i].SetReactionWall(_lightWalls[i],
                                                    linesBase.transform.Find("powerLine" + _lightSwitches[i].id).gameObject);
                }
                else
                {
                    _lightSwitches[i].SetReactionWall(_lightWalls[i], null);
                }
            }
        }


        /// <summary>
        /// Column pitch, the tile width plus padding; used to turn world x back into a column.
        /// </summary>
        public float TileWidth
        {
            get
            {
                return _actualTileWidth + colPadding;
            }
        }

        /// <summary>
        /// Row pitch along z, the tile depth plus padding.
        /// </summary>
        public float TileHeight
        {
            get
            {
                return _actualTileHeight + rowPadding;
            }
        }

        /// <summary>
        /// Total extent along z; for example, 4 rows with a pitch of 1.1 give 4.4.
        /// </summary>
        public float GridHeight
        {
            get
            {
                return _rowCount * (_actualTileHeight + rowPadding);
            }
        }

        public float GridWidth
        {
            get
            {
                return _colCount * (_actualTileWidth + colPadding);
            }
        }

        public int RowCount
        {
            get
            {
                return _rowCount;
            }
        }

        public int ColCount
        {
            get
            {
                return _colCount;
            }
        }

        public GameObject GetTile(int rowIdx, int colIdx)
        {
            // Row-major: row 2, col 3 with 5 columns is index 13.
            int gridIdx = rowIdx * _colCount + colIdx;
            return _grid[gridIdx];
        }

        public Vector3 GetTilePosition(int rowIdx, int colIdx)
        {
            int gridIdx = rowIdx * _colCount + colIdx;
            return _grid[gridIdx].transform.position;
        }

        /// <summary>
        /// The casts truncate toward zero, so a position 2.9 pitches from origin gives index 2,
        /// while GetTile(Vector3) rounds the same value to 3.
        /// </summary>
        public int[] GetTileIndices(Vector3 position)
        {
            int rowIdx = (int)((position.z - origin.z) / TileHeight);
            int colIdx = (int)((position.x - origin.x) / TileWidth);
            return new int[] { rowIdx, colIdx };
        }

        /// <summary>
        /// Rounds to the nearest tile position and returns null for indices outside the grid or
        /// beyond the end of _grid.
        /// </summary>
        public GameObject GetTile(Vector3 position)
        {
            int rowIdx = Mathf.RoundToInt((position.z - origin.z) / TileHeight);
            int colIdx = Mathf.RoundToInt((position.x - origin.x) / TileWidth);

            if (rowIdx < 0 || colIdx < 0 || rowIdx >= RowCount || colIdx >= ColCount)
                return null;

            int gridIdx = rowIdx * _colCount + colIdx;

            if (gridIdx < _grid.Count)
            {
                return _grid[gridIdx];
            }

            return null;
        }

        /// <summary>
        /// Delivers the ray to the item on the tile nearest position by calling its OnLightEnter,
        /// and returns true; returns false if that tile is empty or the grid is being destroyed.
        /// </summary>
        public bool LightTile(LightRay lightRay, Vector3 position)
        {
            if (_gridDestroyImminent == false)
            {
                int rowIdx = Mathf.RoundToInt((position.z - origin.z) / TileHeight);
                int colIdx = Mathf.RoundToInt((position.x - origin.x) / TileWidth);

                int gridIdx = rowIdx * _colCount + colIdx;

                GridTile tile = _grid[gridIdx].GetComponent<GridTile>();

                GameObject vacancy = tile.GridItem;

                if (vacancy)
                {
                    vacancy.GetComponent<GridItem>().OnLightEnter(lightRay);
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// These return the live lists that CreateGrid fills and ResetGrid clears.
        /// </summary>
        public List<LightActuator> GetLightActuators()
        {
            return _lightActuators;
        }

        public List<LightExit> GetLightExits()
        {
            return _lightExits;
        }

        public List<GameObject> GetLightSources()
        {
            return _lightSources;
        }

    }
}

/*
 * Owns the editable tile grid: a parent GameObject holding TileData cells, and a rows-by-columns
 * array indexing them. The grid is filled either from the text level file selected in
 * LevelEditorManager or as a default 5x5 of normal tiles. It can be resized in place and is
 * written back as comma-separated artifact ids, one line per row. The first line of the file holds
 * the highest row index, so loading and saving both flip rows with (rows - 1) - r.
 * CenterCameraOnGrid fits the main camera above the grid after building or resizing.
 */
using System;
using System.IO;

using UnityEngine;

using PhotonLinkLevelEditor.Data;

namespace PhotonLinkLevelEditor
{
    public class LevelGrid
    {
        #region Members
        public string levelName;

        bool _newLevel = true;

        GameObject _grid = null;

        /// <summary>
        /// Indexed [row, column]. It stays null until LoadLevelData or CreateLevelData runs, and
        /// the other methods here expect it to be filled.
        /// </summary>
        TileData[,] _tileGridData = null;

        const float _TILE_SIZE = 1;
        const int _DEFAULT_GRID_DIMENIONS = 5;
        #endregion

        #region Functions
        public LevelGrid()
        {
            _grid = new GameObject();

            _grid.name = "EditorGrid";

            levelName = "Level " + Guid.NewGuid().ToString();
        }

        public void CenterCameraOnGrid()
        {
            // Distance from the first tile's centre to the grid's centre, since tiles sit at
            // integer positions: 5 columns give 5/2 - 0.5 = 2, the x of the middle tile.
            var hWidth = (_tileGridData.GetLength(1) / 2.0f * _TILE_SIZE) - (_TILE_SIZE * 0.5f);

            var hHeight = (_tileGridData.GetLength(0) / 2.0f * _TILE_SIZE) - (_TILE_SIZE * 0.5f);

            Camera.main.transform.eulerAngles = new Vector3(90, 0, 0);

            float aY = 0;

            float hX = 0;

            float hY = 0;

            Ray bl = Camera.main.ScreenPointToRay(Vector3.zero);

            Ray center = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

            Vector3 p1, p2;

            if (!Camera.main.orthographic)
            {
                // Perspective case: the height steps up one unit at a time until the points at
                // distance aY along the centre and bottom-left rays lie at least half the grid
                // apart in both axes.
                while (hY < hHeight || hX < hWidth)
                {
                    aY++;

                    p1 = center.GetPoint(aY);

                    p2 = bl.GetPoint(aY);

                    hY = Mathf.Abs(p1.z - p2.z);

                    hX = Mathf.Abs(p1.x - p2.x);
                }
            }
            else
            {
                // Orthographic case: the height only has to clear the tiles and the near plane.
                // The view size takes the larger of half-height and half-width divided by aspect,
                // plus half a tile of margin.
                aY = _TILE_SIZE + Camera.main.nearClipPlane;

                Camera.main.orthographicSize = Math.Max(hHeight, hWidth / Camera.main.aspect) + _TILE_SIZE * 0.5f;
            }

            Camera.main.transform.position = new Vector3(hWidth, aY, hHeight);
        }

        /// <summary>
        /// Resizes the grid and updates/copies TileData objects
        /// Instantiates new TileData objects where needed
        /// Destroys old TileData objects where needed
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        public void ResizeGrid(int rows, int cols)
        {
            var newGrid = new TileData[rows, cols];

            for (int r = rows - 1; r >= 0; r--)
            {
                for (int c = 0; c < cols; c++)
                {
                    // An existing tile is kept when its (row, column) lies inside the old array.
                    // It moves to the new array and is nulled in the old one, so the cleanup loop
                    // below leaves it alone; cells outside the old bounds get a fresh normal tile.
                    if (_tileGridData.GetLength(0) > ((rows - 1) - r) && _tileGridData.GetLength(1) > c)
                    {
                        newGrid[(rows - 1) - r, c] = _tileGridData[(rows - 1) - r, c];

                        _tileGridData[(rows - 1) - r, c] = null;
                    }
                    else
                    {
                        var tileObject = GameObject.Instantiate(EditorAssetData.Instance.editorGridTile);

                        newGrid[(rows - 1) - r, c] = tileObject.GetComponent<TileData>();

                        newGrid[(rows - 1) - r, c].SetPosition((rows - 1) - r, c);

                        newGrid[(rows - 1) - r, c].SetArtifact(TileArtifact.NORMAL_TILE);

                        tileObject.transform.parent = _grid.transform;
                    }
                }
            }

            // Whatever is still in the old array lies outside the new bounds. For example,
            // shrinking 5x5 to 3x3 destroys the 16 tiles outside rows and columns 0-2.
            foreach (var tile in _tileGridData)
            {
                if (tile != null)
                {
                    tile.Destroy();
                }
            }

            _tileGridData = newGrid;

            CenterCameraOnGrid();
        }

        public Vector2 GetDimensions()
        {
            return new Vector2(_tileGridData.GetLength(0), _tileGridData.GetLength(1));
        }

        /// <summary>
        /// Reads data from the currentLevelData reference and instaniates TileData objects according to the file data
        /// </summary>
        public void LoadLevelData()
        {
            _newLevel = false;

            // The asset's name becomes the level name, so SaveLevelData writes back to the same
            // file under Resources/Data/Levels.
            levelName = LevelEditorManager.Instance.currentLevelData.name;

            var rows = 0;

            var cols = 0;

            // Trailing whitespace is trimmed so a final newline adds no empty row. Lines split on
            // '\n', and int.Parse accepts a leftover '\r' as trailing whitespace.
            var allTileDatas = LevelEditorManager.Instance.currentLevelData.text.TrimEnd().Split('\n');

            rows = allTileDatas.Length;

            for (int r = rows - 1; r >= 0; r--)
            {
                var currentRowData = allTileDatas[r];

                var currentTileDatas = currentRowData.Split(',');

                // The column count comes from the last line, which is read first. Every other line
                // must have at least that many entries.
                if (cols == 0)
                {
                    cols = currentTileDatas.Length;

                    _tileGridData = new TileData[rows, cols];
                }

                for (int c = 0; c < cols; c++)
                {
                    var currentTileData = currentTileDatas[c];

                    var artifactType = int.Parse(currentTileData);

                    var tileObject = GameObject.Instantiate(EditorAssetData.Instance.editorGridTile);

                    // File line r becomes grid row (rows - 1) - r: with 3 lines, the last line is
                    // row 0 and the first line is row 2.
                    _tileGridData[(rows - 1) - r, c] = tileObject.GetComponent<TileData>();

                    _tileGridData[(rows - 1) - r, c].SetPosition((rows - 1) - r, c);

                    _tileGridData[(rows - 1) - r, c].SetArtifact(artifactType);

                    tileObject.transform.parent = _grid.transform;
                }
            }
        }

        /// <summary>
        /// Creates a default grid
        /// </summary>
        public void CreateLevelData()
        {
            _newLevel = true;

            _tileGridData = new TileData[_DEFAULT_GRID_DIMENIONS, _DEFAULT_GRID_DIMENIONS];

            for (int r = 4; r >= 0; r--)
            {
                for (int c = 0; c < _DEFAULT_GRID_DIMENIONS; c++)
                {
                    var tileObject = GameObject.Instantiate(EditorAssetData.Instance.editorGridTile);

                    _tileGridData[4 - r, c] = tileObject.GetComponent<TileData>();

                    _tileGridData[4 - r, c].SetPosition(4 - r, c);

                    _tileGridData[4 - r, c].SetArtifact(TileArtifact.NORMAL_TILE);

                    tileObject.transform.parent = _grid.transform;
                }
            }
        }

        /// <summary>
        /// Creates the string for level data which will be written into a file
        /// </summary>
        public void SaveLevelData()
        {
            string dataFile = "";

            var rows = _tileGridData.GetLength(0);

            // Rows are written highest index first, mirroring LoadLevelData, so a saved file loads
            // back unchanged: with 3 rows, row 2 becomes the first line.
            for (int r = 0; r < _tileGridData.GetLength(0); r++)
            {
                for (int c = 0; c < _tileGridData.GetLength(1); c++)
                {
                    dataFile += _tileGridData[(rows - 1) - r, c].artifactType;

                    if (c + 1 < _tileGridData.GetLength(1))
                    {
                        dataFile += ",";
                    }
                }

                if (r + 1 < _tileGridData.GetLength(0))
                {
                    dataFile += Environment.NewLine;
                }
            }

            // In the editor, Application.dataPath is the Assets folder, so this matches
            // LEVEL_DATA_PATH; an existing file with the same name is overwritten.
            File.WriteAllText(Application.dataPath + "/Resources/Data/Levels/" + levelName + ".txt", dataFile);
        }

        /// <summary>
        /// Destroys all relevant objects
        /// </summary>
        public void Destroy()
        {
            if (_tileGridData != null)
            {
                foreach (var tile in _tileGridData)
                {
                    tile.Destroy();
                }

                _tileGridData = null;
            }

            if (_grid != null)
            {
                GameObject.Destroy(_grid);
                _grid = null;
            }
        }
        #endregion
    }
}

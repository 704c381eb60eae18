/*
 * Drives one light ray on the level grid. Emit walks tiles from the ray's own tile in its
 * orientation to build a list of world positions, and Update then animates a stretched photon
 * along that list each frame. The path ends at the first occupied tile after the start, at the
 * grid edge (where an extra border point is added), or after data.intensity steps. As the photon
 * advances, each passed tile is handed to LevelGrid.LightTile, which can pull the photon's
 * progress back. Initialize needs data and photonMaterials set, and it relies on Awake having
 * already created the photon.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using PhotonLink.Data;
using PhotonLink.GridItems;

namespace PhotonLink
{
    public class LightRay : MonoBehaviour
    {
        /// <summary>
        /// World height of the photon, so it is drawn above the tiles whatever the heights of the
        /// path points.
        /// </summary>
        public const float _PHOTON_Y = 2.5f;

        public LightRayData data;
        public Material[] photonMaterials;
        public Vector3 borderDimensions;
        public LightRay NextLightRay { get; set; }
        private GameObject _photon = null;
        private GameObject _sparks = null;
        private GameObject _flare = null;
        public bool inUse = false;
        /// <summary>
        /// World positions of the ray. Index 0 is the ray's own tile, and a final border point is
        /// added when the ray leaves the grid.
        /// </summary>
        private List<Vector3> _path = null;
        private bool _emitEnabled = false;
        /// <summary>
        /// Seconds since emission. Multiplied by photonSpeed, this gives progress measured in path
        /// segments.
        /// </summary>
        private float _elapsedPhotonTime = 0;
        private Vector3 _start;
        private Vector3 _end;
        private int _photonPathIndex = 0;
        private bool _fullyPropagated = false;
        /// <summary>
        /// Set when the path ended at the grid edge, so the last point is a border point rather
        /// than a tile.
        /// </summary>
        private bool _touchingBorder = false;

        /*
         * Monobehaviour initialization functions.
         */

        void Awake()
        {
            _photon = Instantiate(GameAssetData.Instance.photon);
            _photon.transform.parent = this.transform;
            _photon.transform.localPosition = Vector3.zero;
            _photon.SetActive(false);

            // Sparks and flare are found by name under the photon prefab, so the prefab must
            // contain children with these names.
            _sparks = _photon.transform.Find("IncorrectSparks").gameObject;
            _flare = _photon.transform.Find("flare").gameObject;

            _path = new List<Vector3>();

            NextLightRay = null;

            _emitEnabled = false;
        }

        void Update()
        {
            if (_emitEnabled)
            {
                PropagatePhoton();
            }
        }

        void OnDestroy()
        {

        }

        /*
         * Class implementation.
         */

        public void Initialize()
        {
            _photon.gameObject.SetActive(true);
            // The material is picked by the photon type's enum value, so photonMaterials must
            // follow that enum's order and cover every value it uses.
            _photon.gameObject.GetComponent<Renderer>().material = photonMaterials[(int)data.photonType];
            _photon.transform.localPosition = Vector3.zero;

            Reset();
        }

        public void SetOrientation(GridItemOrientation orientation)
        {
            data.orientation = orientation;
        }

        public void Reset()
        {
            StopPropagation();
            _sparks.SetActive(false);
            _emitEnabled = false;
        }

        public void Emit()
        {
            _touchingBorder = false;

            // Get the photon path to see if the emit is valid...
            ComputeLightPath();

            // Emit the photon if the path indicates successful propagation...
            if (_path.Count > 1)
            {
                _emitEnabled = true;
                _fullyPropagated = false;

                // The first and last path points are raised to _PHOTON_Y. The photon always faces
                // from _start toward _end.
                _start = new Vector3(_path[0].x, _PHOTON_Y, _path[0].z);
                _end = new Vector3(_path[_path.Count - 1].x, _PHOTON_Y, _path[_path.Count - 1].z);

                _photon.SetActive(true);
                _flare.SetActive(true);
            }
        }

        private void ComputeLightPath()
        {
            _sparks.SetActive(false);

            LevelGrid levelGrid = GameManager.Instance.levelGrid.GetComponent<LevelGrid>();

            int[] indices = levelGrid.GetTileIndices(this.transform.position);
            // Renames the game object after its row and column.
            this.name = "lightRay" + indices[0] + "" + indices[1];

            int row = indices[0];
            int column = indices[1];

            _path.Clear();
            // Step j sits j tiles from the start, and j = 0 is the ray's own tile. Example: Rot90
            // at row 3, column 1, with intensity 4, visits columns 1 to 4 of row 3.
            for (int j = 0; j < data.intensity; j++)
            {
                int rowInc = row;
                int colInc = column;

                switch (data.orientation)
                {
                    case GridItemOrientation.Rot0:
                    {
                        rowInc += j;
                        break;
                    }
                    case GridItemOrientation.Rot90:
                    {
                        colInc += j;
                        break;
                    }
                    case GridItemOrientation.Rot180:
                    {
                        rowInc -= j;
                        break;
                    }
                    case GridItemOrientation.Rot270:
                    {
                        colInc -= j;
                        break;
                    }
                }

                if (rowInc < levelGrid.RowCount && colInc < levelGrid.ColCount && rowInc >=0 && colInc >= 0)
                {
                    _path.Add(levelGrid.GetTilePosition(rowInc, colInc));

                    // An occupied tile ends the path but is still included. The start tile is
                    // exempt, so the ray's own tile doesn't stop it.
                    if (!levelGrid.GetTile(rowInc, colInc).GetComponent<GridTile>().Vacant && j != 0) return;
                }
                else
                {
                    // The step left the grid. A border point is added one border unit beyond the
                    // last in-grid position in the direction of travel, and the walk ends.
                    Vector3 lastPosition;
                    int zOffset = 0;
                    int xOffset = 0;
                    switch (data.orientation)
                    {
                        case GridItemOrientation.Rot0:
                        {
                            zOffset++;
                            break;
                        }
                        case GridItemOrientation.Rot90:
                        {                        
                            xOffset++;
                            break;
                        }
                        case GridItemOrientation.Rot180:
                        {
                            zOffset--;
                            break;
                        }
                        case GridItemOrientation.Rot270:
                        {
                            xOffset--;
                            break;
                        }
                    }

                    if (_path.Count > 0)
                    {
                        lastPosition = _path[_path.Count - 1];
                    }
                    else
                    {
                        // With no in-grid point yet, the ray's own tile serves as the base.
                        lastPosition = levelGrid.GetTilePosition(row, column);
                    }

                    // The y part always applies, while x and z are scaled by -1, 0 or 1 to match
                    // the direction.
                    Vector3 offset = new Vector3(borderDimensions.x * xOffset, borderDimensions.y, borderDimensions.z * zOffset);
                    _path.Add(lastPosition + offset);
                    
                    _touchingBorder = true;
                    return;
                }
            }
        }

        private void PropagatePhoton()
        {
            if (_fullyPropagated)
            {
                // Once complete, the photon stays at full length. With a border end, the border
                // point isn't lit and sparks show; otherwise the flare is hidden.
                _photonPathIndex = _path.Count - 1;

                if (_touchingBorder)
                {
                    _photonPathIndex--;

                    _sparks.SetActive(true);
                }
                else
                {
                    _flare.SetActive(false);
                }
            }
            else
            {
                _elapsedPhotonTime += Time.deltaTime;

                // The whole part is the segment index and the fraction is the position within that
                // segment. Example: speed 2 after 1.3 s gives 2.6. With five points, the index is
                // 2 and the residue 0.6. With three points, the index clamps to 1 and the residue
                // clamps to 1.
                float elapsedPathPerc = _elapsedPhotonTime * data.photonSpeed;

                _photonPathIndex = Mathf.Min((int) elapsedPathPerc, _path.Count - 2);

                float residue = Mathf.Min(elapsedPathPerc - _photonPathIndex, 1f);

                Vector3 end = Vector3.Lerp(_path[_photonPathIndex], _path[_photonPathIndex + 1], residue);

                // Make sure the photons are on top of the tile...
                end = new Vector3(end.x, _PHOTON_Y, end.z);

                // The photon is stretched from _start to the moving end point: it is centred
                // between them, with its z scale equal to their distance.
                _photon.transform.forward = _end - _start;
                _photon.transform.position = (_start + end) / 2;
                _photon.transform.localScale = new Vector3(1, 1, Vector3.Distance(_start, end));

                // Completion needs the last segment to be fully reached.
                if (_photonPathIndex == _path.Count - 2 && Mathf.Approximately(residue, 1f))
                {
                    _fullyPropagated = true;
                }
            }

            // Every passed tile after the start is offered to LightTile each frame. When LightTile
            // returns true, the elapsed time is set so progress equals exactly i segments, pulling
            // the photon back to that tile.
            for (int i = 1; i <= _photonPathIndex; i++)
            {
                if (i >= _path.Count)
                {
                    return;
                }

                if (GameManager.Instance.levelGrid.GetComponent<LevelGrid>().LightTile(this, _path[i]))
                {
                    _elapsedPhotonTime = (float) i / data.photonSpeed;
                }
            }
        }

        private void StopPropagation()
        {
            _photon.transform.localPosition = Vector3.zero;
            // Zero scale collapses the stretched photon before it is deactivated.
            _photon.transform.localScale = Vector3.zero;

            _elapsedPhotonTime = 0;
            _photonPathIndex = 0;

            _fullyPropagated = false;
            _touchingBorder = false;
            _photon.SetActive(false);
        }

        /// <summary>
        /// Returns the DescriptionAttribute text of an enum value, or the value's name when it has
        /// none.
        /// </summary>
        public static string PhotonTypeToString(System.Enum value)
        {
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[]) fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
    }
}

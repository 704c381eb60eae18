/*
 * Moves a light beam along a path of points, stretching this object from the path's first point
 * toward each later point in turn and lighting grid tiles as it reaches them. Propagate sets a new
 * path and can carry on from where the old path had reached. Update grows the beam by one segment
 * every 1/speed seconds. StopPropagation halts the beam and resets its progress. Once the beam
 * reaches the last point, every frame spans the whole path and lights its tiles again.
 */
using System.Collections.Generic;

using UnityEngine;

using PhotonLink.Data;

namespace PhotonLink
{
    class Photon : MonoBehaviour
    {
        /// <summary>
        /// Every path point is flattened to this height before use.
        /// </summary>
        public const float _PHOTON_Y = 2.5f;

        public PhotonType color;
        public float speed;
        private List<Vector3> _path = null;
        private int _pathIndex = 0;
        private bool _propagate = false;
        private int _direction = 1;
        private float _elapsedTime = 0;
        private bool _fullyPropagated = false;

        private Vector3 _start;
        private Vector3 _end;

        /*
         * Class implementation.
         */

        public void Propagate(List<Vector3> path)
        {
            _pathIndex = 0;
            _fullyPropagated = false;
            if (_path != null && path != null)
            { 
                // Resumes at the smaller of the two last indices. For example, an old path of 4
                // points and a new one of 6 gives index 3, while a new path of 3 gives index 2,
                // which is beyond Count - 2, so the beam counts as already complete.
                _pathIndex = Mathf.Min(path.Count - 1, _path.Count - 1);
                if (_pathIndex > path.Count - 2)
                {
                    _fullyPropagated = true;
                }
            }
            _path = path;

            _propagate = true;
            _direction = 1;
        }

        /*
         * Monobehaviour functions.
         */

        void Update()
        {
            if (_fullyPropagated)
            {
                // The beam is centred between the first and last points, with its forward scale
                // equal to their distance.
                _start = new Vector3(_path[0].x, _PHOTON_Y, _path[0].z);
                _end = new Vector3(_path[_path.Count - 1].x, _PHOTON_Y, _path[_path.Count - 1].z);

                transform.forward = _end - _start;
                transform.position = (_start + _end) / 2;
                transform.localScale = new Vector3(1, 1, Vector3.Distance(_start, _end));

                // Lights tiles from the second point onward and stops at the first LightTile call
                // that returns true.
                for (int i = 1; i < _path.Count; i++)
                {
                    if (GameManager.Instance.levelGrid.GetComponent<LevelGrid>().LightTile
                            (transform.parent.GetComponent<LightRay>(), new Vector3(_path[i].x, _PHOTON_Y, _path[i].z)))
                        break;
                }
            }
            else if (_propagate)
            {
                _start = new Vector3(_path[0].x, _PHOTON_Y, _path[0].z);
                _end = new Vector3(_path[_pathIndex + 1].x, _PHOTON_Y, _path[_pathIndex + 1].z);

                // elapsedPathPerc is the progress through the current segment. With index 1 of 4
                // points and elapsedPathPerc 0.5, result = 0.25 + 0.5 / 0.75 ≈ 0.92; Lerp clamps
                // values above 1.
                float elapsedPathPerc = _elapsedTime * speed;
                float pathInfoPerc = (float) _pathIndex/_path.Count;
                float result = pathInfoPerc + (elapsedPathPerc)/(1 - pathInfoPerc);

                _elapsedTime += Time.deltaTime;
                if (_direction == 1)
                {
                    transform.forward = _end - _start;
                    transform.position = Vector3.Lerp(_start, (_start + _end) / 2, result);
                    transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(1, 1, Vector3.Distance(_start, _end)), result);
                }

                // A segment ends after 1/speed seconds: its end tile is lit, the timer restarts
                // and the index moves to the next segment.
                if (elapsedPathPerc >= 1)
                {
                    GameManager.Instance.levelGrid.GetComponent<LevelGrid>().LightTile(transform.parent.GetComponent<LightRay>(), _end);
                    _elapsedTime = 0;
                    _pathIndex += _direction;

                    if (_pathIndex > _path.Count - 2)
                    {
                        _fullyPropagated = true;
                    }
                }
            }
        }

        public void StopPropagation()
        {
            _propagate = false;
            if (_path != null && _path.Count > 0)
            {
            }
            else
            {
                // With no path, the beam collapses to the parent's origin at zero scale.
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.zero;
            }

            _elapsedTime = 0;
            _pathIndex = 0;
        }

        public bool Propagating { get { return _propagate; } }
    }
}

/*
 * Edits the BeamBot waypoint path of the current pack in the scene. Awake spawns one waypoint
 * object as a child for each stored waypoint. Those objects add themselves to the waypoints list
 * through AttachWaypoint and remove themselves through DetachWaypoint. UpdateGameAssetWaypoints
 * writes the list back into GameAssetData in list order, replacing the pack's path.
 */
using UnityEngine;

using System.Collections.Generic;

namespace PhotonLink.Data
{
    public class PackWaypointGenerator : MonoBehaviour {

        public List<PackWaypointObject>   waypoints = null;
        public int                          currentWaypoints;
        public GameObject                   waypointObj;

        /// <summary>
        /// OnDestroy clears this flag, so any call to UpdateGameAssetWaypoints after that leaves
        /// the asset data untouched.
        /// </summary>
        private bool _allowGameAssetUpdate = true;

        // Use this for initialization
        void Awake() {
            // The list starts empty, and Awake adds nothing to it. Each spawned object adds itself
            // from its own Update, so the list order follows the order of those attach calls.
            waypoints = new List<PackWaypointObject>();

            BeamBotWaypointSet wayPointSet = GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].wayPointPath;
            foreach (BeamBotWaypoint pt in wayPointSet.wayPoints) {
                GameObject wayptObj = Instantiate(waypointObj);
                wayptObj.transform.position = pt.position;
                wayptObj.GetComponent<PackWaypointObject>().wayPoint.position = pt.position;
                wayptObj.GetComponent<PackWaypointObject>().wayPoint.wayPointType = pt.wayPointType;
                // Parenting makes this generator's object the root of the spawned waypoint
                // whenever the generator itself has no parent. PackWaypointObject checks for that
                // root before it attaches.
                wayptObj.transform.parent = transform;
            }
        }

        // Update is called once per frame
        void Update() {
            for (int i = 0; i < waypoints.Count; i++) {
                // Example: the third entry, with a waypoint type named Jump, is renamed "PT 2
                // (Jump)".
                waypoints[i].name = "PT " + i + " (" + waypoints[i].wayPoint.wayPointType + ")";
            }
        
        
            currentWaypoints = waypoints.Count;
        }

        public void UpdateGameAssetWaypoints()
        {
            if (!_allowGameAssetUpdate) return;

            BeamBotWaypointSet wayPointSet = new BeamBotWaypointSet();
            // The array is sized to the list's current count, so an empty list writes a path with
            // no waypoints.
            wayPointSet.wayPoints = new BeamBotWaypoint[waypoints.Count];

            for (int i = 0; i < waypoints.Count; i++) {
                wayPointSet.wayPoints[i] = new BeamBotWaypoint();
                wayPointSet.wayPoints[i].position = waypoints[i].wayPoint.position;
                wayPointSet.wayPoints[i].wayPointType = waypoints[i].wayPoint.wayPointType;
            }

            // Replaces the pack's whole waypoint set rather than editing the old one.
            GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].wayPointPath = wayPointSet;
        }

        public void DetachWaypoint(PackWaypointObject waypt)
        {
            waypoints.Remove(waypt);
        }

        public void AttachWaypoint(PackWaypointObject waypt)
        {
            waypoints.Add(waypt);
        }

        void OnDestroy()
        {
            _allowGameAssetUpdate = false;
        }
    }
}

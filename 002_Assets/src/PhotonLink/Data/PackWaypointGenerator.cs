using UnityEngine;

using System.Collections.Generic;

namespace PhotonLink.Data
{
    public class PackWaypointGenerator : MonoBehaviour {

        public List<PackWaypointObject>   waypoints = null;
        public int                          currentWaypoints;
        public GameObject                   waypointObj;

        private bool _allowGameAssetUpdate = true;

        // Use this for initialization
        void Awake() {
            waypoints = new List<PackWaypointObject>();

            BeamBotWaypointSet wayPointSet = GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].wayPointPath;
            foreach (BeamBotWaypoint pt in wayPointSet.wayPoints) {
                GameObject wayptObj = Instantiate(waypointObj);
                wayptObj.transform.position = pt.position;
                wayptObj.GetComponent<PackWaypointObject>().wayPoint.position = pt.position;
                wayptObj.GetComponent<PackWaypointObject>().wayPoint.wayPointType = pt.wayPointType;
                wayptObj.transform.parent = transform;
            }
        }

        // Update is called once per frame
        void Update() {
            for (int i = 0; i < waypoints.Count; i++) {
                waypoints[i].name = "PT " + i + " (" + waypoints[i].wayPoint.wayPointType + ")";
            }
        
        
            currentWaypoints = waypoints.Count;
        }

        public void UpdateGameAssetWaypoints()
        {
            if (!_allowGameAssetUpdate) return;

            BeamBotWaypointSet n = new BeamBotWaypointSet();
            n.wayPoints = new BeamBotWaypoint[waypoints.Count];

            for (int i = 0; i < waypoints.Count; i++) {
                n.wayPoints[i] = new BeamBotWaypoint();
                n.wayPoints[i].position = waypoints[i].wayPoint.position;
                n.wayPoints[i].wayPointType = waypoints[i].wayPoint.wayPointType;
            }

            GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].wayPointPath = n;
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

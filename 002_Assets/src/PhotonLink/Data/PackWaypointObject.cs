/*
 * Marks one waypoint. Each frame it copies its transform position into wayPoint and keeps its
 * registration in step with its hierarchy. It attaches to a PackWaypointGenerator found on its
 * root object and detaches when its root changes.
 */
using UnityEngine;

namespace PhotonLink.Data {
    public class PackWaypointObject : MonoBehaviour {

        public BeamBotWaypoint wayPoint;
        bool                            _attached = false;
        PackWaypointGenerator           _generator = null;

        // Update is called once per frame
        void Update() {
            wayPoint.position = gameObject.transform.position;

            if (_attached) {
                // The check looks at the root, not the direct parent. Moving the object under
                // another root detaches it.
                if (!transform.root.gameObject.Equals(_generator.gameObject)) {
                    _generator.DetachWaypoint(this);
                    _attached = false;
                }
            } else {
                PackWaypointGenerator gen = transform.root.gameObject.GetComponent<PackWaypointGenerator>();

                if (gen) {
                    _generator = gen;

                    _generator.AttachWaypoint(this);
                    _attached = true;
                }
            }
        }

        void OnDestroy()
        {
            // Unregistering here keeps the destroyed object out of the generator's list.
            if (_attached && _generator != null) {
                _generator.DetachWaypoint(this);
            }
        }
    }
}

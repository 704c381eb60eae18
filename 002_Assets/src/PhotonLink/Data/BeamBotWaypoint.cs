/*
 * Serializable pairing of a waypoint type with a Vector3 position.
 */
using System;
using UnityEngine;

namespace PhotonLink.Data
{
	[Serializable]
	public class BeamBotWaypoint
	{
		public WaypointType wayPointType;
		public  Vector3 position;
	}
}

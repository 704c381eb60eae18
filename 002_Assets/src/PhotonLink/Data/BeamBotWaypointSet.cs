/*
 * Serializable container for an ordered array of BeamBot waypoints.
 */
using System;

namespace PhotonLink.Data
{
	[Serializable]
	public class BeamBotWaypointSet
	{
		public BeamBotWaypoint[] wayPoints;
	}
}

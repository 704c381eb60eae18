/*
 * Two waypoint kinds: pathPoint (0, the default) and level (1).
 */
namespace PhotonLink.Data
{
	public enum WaypointType
	{
		pathPoint, level
	}
}

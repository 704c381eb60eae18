/*
 * Four orientation values, Rot0 through Rot270, with Rot0 as the default.
 */
namespace PhotonLink.GridItems
{
	public enum GridItemOrientation
	{
		Rot0, Rot90, Rot180, Rot270
	}
}

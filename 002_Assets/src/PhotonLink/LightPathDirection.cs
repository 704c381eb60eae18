/*
 * Four compass directions plus None, which is value 0 and the default.
 */
namespace PhotonLink
{
	public enum LightPathDirection
	{
		None,

		North,

		East,

		South,

		West
	}
}

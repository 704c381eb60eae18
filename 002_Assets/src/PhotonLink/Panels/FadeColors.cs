/*
 * Two fade colors, black (0, the default) and white (1).
 */
namespace PhotonLink.Panels
{
	public enum FadeColors
	{
		black,
		white,
	}
}

/*
 * Five animatable properties, from scale (0) through x, y, xy to alpha (4).
 */
namespace PhotonLink.Panels
{
	public enum PanelAnimationProperty
	{
		scale,
		x, y, xy,
		alpha
	}
}

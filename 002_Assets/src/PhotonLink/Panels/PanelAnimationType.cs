/*
 * Nineteen animation kinds: none (0), linear, three eases, ten customs, then four named ones.
 */
namespace PhotonLink.Panels
{
	public enum PanelAnimationType
	{
		none,
		linear,
		easeIn, easeOut, easeInOut,
		custom1, custom2, custom3, custom4, custom5, custom6, custom7, custom8, custom9, custom10,
		endPackZ, endPackY, endPackX, beambotHint
	}
}

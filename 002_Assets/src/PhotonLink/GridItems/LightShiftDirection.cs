/*
 * Two shift directions, Up (0) and Down (1), each with Description text.
 */
using System.ComponentModel;

namespace PhotonLink.GridItems
{
	public enum LightShiftDirection
	{
		[Description("Up")] Up,
		
		[Description("Down")] Down
	}
}

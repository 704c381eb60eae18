/*
 * Seven photon colors, White being value 0; each has a matching Description attribute text.
 */
using System.ComponentModel;

namespace PhotonLink
{
	public enum PhotonType
	{
		[Description("White")] White,

		[Description("Red")] Red,

		[Description("Orange")] Orange,

		[Description("Yellow")] Yellow,

		[Description("Green")] Green,

		[Description("Blue")] Blue,

		[Description("Violet")] Violet
	}
}

/*
 * Three view modes: pack (0, the default), level (1) and endPack (2).
 */
namespace PhotonLink.States
{
	public enum ViewMode
	{
		pack, level, endPack
	}
}

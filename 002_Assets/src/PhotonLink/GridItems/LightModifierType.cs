/*
 * Four modifier kinds whose integer values 0 to 3 index LevelModifierUI's per-modifier arrays.
 */
namespace PhotonLink.GridItems
{
	public enum LightModifierType
	{
		Reflector, BeamSplitter, LightFilter, LightShifter
	}
}

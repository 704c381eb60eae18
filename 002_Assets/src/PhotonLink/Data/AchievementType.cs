/*
 * Five achievement kinds; Special is value 0, the default when unset.
 */
namespace PhotonLink.Data
{
	public enum AchievementType
	{
		Special,
		CompleteLevel,
		CompletePack,
		LightActuatorTurnOn,
		LightModifierTouch
	}
}

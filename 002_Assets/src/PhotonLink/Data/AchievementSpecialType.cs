/*
 * Four special achievement cases, numbered 0 to 3 in declared order.
 */
namespace PhotonLink.Data
{
	public enum AchievementSpecialType
	{
		RetryLevelAfterQuit,
		BeamBotGiggle,
		LeftoverModifiers,
		SolvePack4Again
	}
}

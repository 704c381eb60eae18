/*
 * Seven reaction values; botTap is value 0 and so the default.
 */
namespace PhotonLink.BeamBotStates
{
	public enum BotReactions
	{
		botTap, colorFilter, colorShift, levelComplete, lightCore, lightExit, hintComplete
	}
}

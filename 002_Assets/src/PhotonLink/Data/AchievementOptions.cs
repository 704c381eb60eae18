using System;

namespace PhotonLink.Data
{
	/// <summary>
	/// Serializable so these values can be set in the Inspector on the asset that holds them.
	/// </summary>
	[Serializable]
	public class AchievementOptions
	{
		//refer achievement manager for more info
		public int tokensRequiredForPlug;
		public float timeToPlug;
	}
}

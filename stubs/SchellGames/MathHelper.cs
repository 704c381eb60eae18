// Stand-in for SchellGames.Framework.Utility.MathHelper (the smooth approach its callers use).
using System;

namespace SchellGames.Framework.Utility
{
	public static class MathHelper
	{
		// Eases current toward target, frame-rate independent: 99.9% of the way after `time` seconds.
		public static float GetSmoothApproach(float current, float target, float time, float deltaTime)
		{
			if (time <= 0f)
			{
				return target;
			}
			float remaining = (float)Math.Pow(0.001, deltaTime / time);
			return target + (current - target) * remaining;
		}
	}
}

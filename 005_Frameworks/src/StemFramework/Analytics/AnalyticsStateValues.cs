/*
 * String constants for analytics state values: app lifecycle events, button select and restart,
 * in-game, win and lose states, and success or failure results.
 */
using UnityEngine;

namespace StemFramework.Analytics
{
	public static class AnalyticsStateValues {
		public const string START = "start";
		public const string REGAIN_FOCUS = "regainFocus";
		public const string QUIT = "quit";
		public const string LOSE_FOCUS = "loseFocus";
		public const string POWER_OFF = "powerOff";

		public const string BUTTON_SELECT = "buttonSelect";
		public const string RESTART = "restart";

		public const string INGAME = "inGame";
		public const string WIN = "win";
		public const string LOSE = "lose";

		public const string SUCCESS = "success";
		public const string FAIL = "fail";
	}
}

/*
 * Serializable name/value pair, with a display name, recorded as event state.
 */
using System;

namespace StemFramework.Analytics {
	[Serializable]
	public class AnalyticsEventState {
		public string name;
		public string value;
		public string valueDisplayName;
	}
}

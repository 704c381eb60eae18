/*
 * Serializable name/value pair attached to an analytics event as context.
 */
using System;

namespace StemFramework.Analytics {
	[Serializable]
	public class AnalyticsEventContext {
		public string name;
		public string value;
	}
}

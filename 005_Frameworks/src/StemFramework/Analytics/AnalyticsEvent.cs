/*
 * Serializable description of one analytics event: who acted, the action taken, and optional lists
 * of state and context name/value pairs.
 */
using System;
using VeldarixGSL.Events;

namespace StemFramework.Analytics {
	[Serializable]
	public class AnalyticsEvent {
		public bool disable;
		public ActorType actorType;
		public ActionType actionType;
		public string actionName;

		public AnalyticsEventState[] states;
		public AnalyticsEventContext[] contexts;
	}
}

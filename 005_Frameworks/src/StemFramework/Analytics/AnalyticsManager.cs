/*
 * Lazily created singleton that hands an AnalyticsEvent to the platform event logger. It sets
 * actor and action, adds each state and context pair, then logs.
 */
using UnityEngine;
using VeldarixGSL;
using VeldarixGSL.Events;
using JsonFx.Json;

namespace StemFramework.Analytics {
	public class AnalyticsManager {

		private static AnalyticsManager _instance = null;

		public static AnalyticsManager Instance {
			get {
				if( _instance == null ) {
					_instance = new AnalyticsManager();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Disabled events are dropped before any logger is fetched. A null states or contexts
		/// array is skipped, so only actor and action are logged.
		/// </summary>
		public void LogEvent( AnalyticsEvent aEvent ) {
			if( aEvent.disable ) {
				return;
			}
			VeldarixEventLogger eventLogger = VeldarixEventLoggerFactory.getEventLogger();
			eventLogger.setActor( aEvent.actorType );
			eventLogger.setAction( aEvent.actionType, aEvent.actionName );
			if( aEvent.states != null ) {
				foreach( AnalyticsEventState state in aEvent.states ) {
					eventLogger.addState( state.name, state.value );
				}
			}
			if( aEvent.contexts != null ) {
				foreach( AnalyticsEventContext context in aEvent.contexts ) {
					eventLogger.addContext( context.name, context.value );
				}
			}
			eventLogger.log();
		}

		/// <summary>
		/// Clears the shared instance; the next Instance access builds a fresh manager.
		/// </summary>
		public void Dispose() {
			_instance = null;
		}
	}
}

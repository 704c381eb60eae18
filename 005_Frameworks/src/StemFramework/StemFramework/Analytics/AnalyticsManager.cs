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
		
		public void LogEvent( AnalyticsEvent aEvent ) {
		}

		public void Dispose() {
			_instance = null;
		}
	}
}

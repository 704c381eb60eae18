// Stand-in for the GSL SDK's analytics event logger (VeldarixGSL.Events): each logged event is
// written as one line to the log instead of being sent to the analytics service.
using System.Collections.Generic;

namespace VeldarixGSL.Events
{
	public enum ActorType
	{
		USER
	}

	public enum ActionType
	{
		SETTINGS
	}

	public static class VeldarixEventLoggerFactory
	{
		private static readonly VeldarixEventLogger _logger = new VeldarixEventLogger();

		public static VeldarixEventLogger getEventLogger()
		{
			return _logger;
		}
	}

	public class VeldarixEventLogger
	{
		private string _actor;
		private string _action;
		private string _context;
		private readonly List<KeyValuePair<string, string>> _states = new List<KeyValuePair<string, string>>();
		private readonly List<KeyValuePair<string, string>> _contexts = new List<KeyValuePair<string, string>>();

		public void setActor(ActorType actor)
		{
			_actor = actor.ToString();
		}

		public void setAction(ActionType action, string context)
		{
			_action = action.ToString();
			_context = context;
		}

		public void addState(string name, string value)
		{
			_states.Add(new KeyValuePair<string, string>(name, value));
		}

		public void addContext(string name, string value)
		{
			_contexts.Add(new KeyValuePair<string, string>(name, value));
		}

		// Writes the event built so far and starts a new one.
		public void log()
		{
			string line = "[Event] actor=" + _actor + " action=" + _action + " context=" + _context + " states={" + Join(_states) + "}";
			UnityEngine.Debug.Log(_contexts.Count > 0 ? line + " contexts={" + Join(_contexts) + "}" : line);
			_actor = null;
			_action = null;
			_context = null;
			_states.Clear();
			_contexts.Clear();
		}

		private static string Join(List<KeyValuePair<string, string>> pairs)
		{
			return string.Join(",", pairs.ConvertAll(p => p.Key + "=" + p.Value));
		}
	}
}

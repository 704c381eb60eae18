/*
 * Checks that FSM.RequestState moves only along transitions added with AddTransition; the states
 * write each enter and exit call to a shared list.
 */
using System.Collections.Generic;
using StemFramework.States;
using Xunit;

namespace PhotonLink.Tests
{
	public class FsmTests
	{
		/// <summary>
		/// Adds "enter name" or "exit name" to the shared list in call order.
		/// </summary>
		class LoggingState : IState
		{
			readonly string _name;
			readonly List<string> _log;

			public LoggingState(string name, List<string> log)
			{
				_name = name;
				_log = log;
			}

			public void OnEnter() { _log.Add("enter " + _name); }
			public void Update() { }
			public void OnGUIUpdate() { }
			public void OnExit() { _log.Add("exit " + _name); }
		}

		[Fact]
		public void RequestStateFollowsOnlyTheTransitionsThatWereAdded()
		{
			List<string> log = new List<string>();
			LoggingState title = new LoggingState("title", log), select = new LoggingState("select", log), running = new LoggingState("running", log);
			FSM fsm = new FSM();
			fsm.AddState(title);
			fsm.AddState(select);
			fsm.AddState(running);
			fsm.AddTransition(title, select);
			fsm.SetInitialState(title);

			// No transition leads from title to running, so the request is ignored and nothing is
			// logged.
			fsm.RequestState(running);
			Assert.Same(title, fsm.CurrentState);

			fsm.RequestState(select);
			Assert.Same(select, fsm.CurrentState);
			Assert.Equal(new[] { "enter title", "exit title", "enter select" }, log);
		}
	}
}

/*
 * Runs a finite state machine whose moves are limited to transitions registered per state. States
 * are added with AddState, then their allowed targets with AddTransition, and SetInitialState
 * enters the first state. RequestState checks the current state's list before calling SetState,
 * which does the exit and enter calls itself without any check. Update and OnGUIUpdate forward to
 * the current state, so a state must be set before they are called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StemFramework.States
{
	public class FSM		
	{
		/// <summary>
		/// Keys are the registered states; each list holds the states that key may move to.
		/// </summary>
		private Dictionary<IState, List<IState>> _stateTransitions = null;	//dictionary of key state and values to which it is allowed to transition
		private IState _currentState = null;
		
		public FSM()
		{
			_stateTransitions = new Dictionary<IState, List<IState>>();
		}
		
		public IState CurrentState 
		{
			get{ return _currentState; }	
		}
		
		public void SetInitialState(IState state)
		{
			_currentState = state;
			_currentState.OnEnter();
		}
		
		public void AddState(IState state)
		{
			if(state != null)
				_stateTransitions.Add(state, new List<IState>());			
			else
				Debug.LogWarning("state is null!");
		}
		
		public void AddTransition(IState sourceState, IState targetState)
		{
			// The source must be added first; the target is only stored in its list.
			if(_stateTransitions.ContainsKey(sourceState))
				_stateTransitions[sourceState].Add(targetState);
			else 
				Debug.LogWarning("source state does not exist!");
		}
		
		public void RequestState(IState state)
		{
			// Linear scan of the allowed targets; on a miss it only logs and the current state
			// stays.
			for(int i = 0; i < _stateTransitions[_currentState].Count; i++)
			{
				if(_stateTransitions[_currentState][i] == state)
				{
					SetState(state);
					return;
				}
			}
			
			Debug.LogWarning("Invalid state transition attempted from "+CurrentState + " to "+state);
		}
		
		public void SetState(IState state)
		{
			// Needs a current state, so SetInitialState must run first; the old state's OnExit
			// runs before the new one's OnEnter.
			Debug.Log ("Transitioning from ["+_currentState.ToString()+"] to ["+state+"]");
			_currentState.OnExit();
			_currentState = state;
			_currentState.OnEnter();	
		}
		
		public void Clear()
		{
			// After Clear, states, transitions and an initial state must be set up again.
			_currentState = null;
			_stateTransitions.Clear();	
		}
		
		public void Update()
		{
			_currentState.Update();	
		}
		
		public void OnGUIUpdate()
		{
			_currentState.OnGUIUpdate();	
		}
	}
}

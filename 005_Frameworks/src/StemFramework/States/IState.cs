/*
 * State contract: enter, per-frame update, GUI update and exit hooks.
 */
using UnityEngine;

namespace StemFramework.States
{
	public interface IState
	{
		void OnEnter();
		void Update();
		void OnGUIUpdate();
		void OnExit();
	}
}

/*
 * Base state that implements IState with empty enter, update, GUI, exit and touch hooks, so
 * subclasses override only what they need. IsTouchOnInteractableGUI defaults to true, and
 * GameLoadState returns false instead.
 */
using StemFramework.States;
using UnityEngine;

namespace PhotonLink.States {
	class PhotonLinkState:IState {
		public virtual void OnEnter () {

		}

		public virtual void Update () {

		}

		/// <summary>
		/// Called on GUI render events.
		/// </summary>
		public virtual void OnGUIUpdate () {

		}

		public virtual void OnExit () {

		}

		#region InputHandling

		public virtual void OnTouchBeganHandler (Vector3 position) { }

		public virtual void OnTouchEndHandler (Vector3 position) { }

		public virtual void OnTouchActiveHandler (Vector3 position) { }

		public virtual bool IsTouchOnInteractableGUI (Vector3 position) {	return true; }

		#endregion
	}
}

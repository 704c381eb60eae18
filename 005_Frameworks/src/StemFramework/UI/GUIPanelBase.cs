/*
 * Base for immediate-mode GUI panels positioned by a PercentRect. Awake can add a large box
 * collider in front of the main camera. When transitions are on, Awake also starts an
 * in-transition coroutine that scales the panel's width and height percentages along an animation
 * curve. OnGUI sets depth and skin and can draw a full-screen modal backdrop; subclasses call it
 * before their own drawing. Hide and Dispose either deactivate the object or destroy it, running
 * the out-transition first when transitions are on.
 */
using UnityEngine;
using System.Collections;

namespace StemFramework.UI {
	public abstract class GUIPanelBase : MonoBehaviour, IGUIPanel {

		public delegate void OnButtonClickedCallback();
		public delegate void TransitionCompleteCallback();

		/// <summary>
		/// Side length of the added collider cube, and the extra distance it sits past the camera's
		/// near plane.
		/// </summary>
		private const float _COLLIDER_SIZE = 999f;
		private const float _COLLIDER_OFFSET = 1f;

		public PercentRect panelRect;
		public AnimationCurve inTransitionCurve;
		public AnimationCurve outTransitionCurve;
		public GUISkin guiSkin = null;
		public bool isModal = false;
		public bool showTransitions = false;
		public bool enableCollider;

		protected bool transistionActive = false;

		private float _elapsedTime = 0f;
		private float _inTargetWPercent = 0f;
		private float _inTargetHPercent = 0f;
		private float _outTargetWPercent = 0f;
		private float _outTargetHPercent = 0f;
		private float _inTransitionTime = 0f;
		private float _outTransitionTime = 0f;
		
		private TransitionCompleteCallback _inTransitionCompleteCallback = null;
		private TransitionCompleteCallback _outTransitionCompleteCallback = null;

		protected virtual void Awake() {
			if( enableCollider ) {
				Vector3 cameraPosition = Camera.main.transform.position;
				// Ray through the bottom-left screen corner; its direction decides where the
				// collider is pushed away from the camera.
				Ray forwardRay = Camera.main.ScreenPointToRay( Vector3.zero );
				
				BoxCollider collider = gameObject.AddComponent< BoxCollider >();
				collider.size = new Vector3( _COLLIDER_SIZE, _COLLIDER_SIZE, _COLLIDER_SIZE );
				// The centre sits half the cube's size, plus the near plane, plus the offset along
				// the ray, so the cube's near face lies just beyond the near plane.
				collider.transform.position = cameraPosition + forwardRay.direction * ( ( _COLLIDER_SIZE / 2f ) + Camera.main.near + _COLLIDER_OFFSET );
			}
			
			if( showTransitions ) {
				// The current percentages become the end values of the in-transition.
				_inTargetWPercent = panelRect.wPercent;
				_inTargetHPercent = panelRect.hPercent;
				// Both curves need at least one key, because their first and last keys are read
				// below.
				if( inTransitionCurve.keys.Length == 0 || outTransitionCurve.length == 0 ) {
					Debug.LogWarning( "Warning: The transition curves are empty! Turning off transitions." );
					showTransitions = false;
				}
				else {
					// The out-transition target is the panel size scaled by the out curve's first
					// key value.
					_outTargetHPercent = outTransitionCurve.keys[ 0 ].value * panelRect.hPercent;
					_outTargetWPercent = outTransitionCurve.keys[ 0 ].value * panelRect.wPercent;
		
					// Each transition lasts until the time of its curve's last key.
					_inTransitionTime = inTransitionCurve.keys[ inTransitionCurve.keys.Length - 1 ].time;
					_outTransitionTime = outTransitionCurve.keys[ outTransitionCurve.keys.Length - 1 ].time;
	
					StartCoroutine( InTransition() );
				}
			}
		}
		
		protected virtual void Start() {
		}
		
		protected virtual void Update() {
		}

		protected virtual void OnGUI() {
			// Depth 0 and the panel's skin are applied before subclasses draw.
			GUI.depth = 0;
			GUI.skin = guiSkin;
			if( isModal ) {
				GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "", "modal");
			}
		}

		protected virtual void OnDestroy() {
			if( enableCollider ) {
				Destroy( gameObject.GetComponent< Collider >() );
			}
		}

		/// <summary>
		/// Each frame the curve value multiplies the target: wPercent 80 with a curve value of 0.5
		/// gives 40. Once elapsed time reaches the last key's time, the exact target is set, the
		/// callback runs and transistionActive is cleared.
		/// </summary>
		protected virtual IEnumerator InTransition() {
			transistionActive = true;
			float t = 0;
			_elapsedTime = 0;
			while( true ) {
				t = inTransitionCurve.Evaluate( _elapsedTime );
				
				panelRect.hPercent = t * _inTargetHPercent;
				panelRect.wPercent = t * _inTargetWPercent;

				if( _elapsedTime >= _inTransitionTime ) {
					panelRect.hPercent = _inTargetHPercent;
					panelRect.wPercent = _inTargetWPercent;
					break;
				}
				
				_elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			if( _inTransitionCompleteCallback != null ) {
				_inTransitionCompleteCallback();
			}
			transistionActive = false;
		}
		
		/// <summary>
		/// Same loop as InTransition, using the out curve and targets. Afterwards the callback runs
		/// and the whole game object is destroyed.
		/// </summary>
		protected virtual IEnumerator OutTransition() {
			transistionActive = true;
			float t = 0;
			_elapsedTime = 0;
			while( true ) {
				t = outTransitionCurve.Evaluate( _elapsedTime );
				
				panelRect.hPercent = t * _outTargetHPercent;
				panelRect.wPercent = t * _outTargetWPercent;

				if( _elapsedTime >= _outTransitionTime ) {
					panelRect.hPercent = _outTargetHPercent;
					panelRect.wPercent = _outTargetWPercent;
					break;
				}
				
				_elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			if( _outTransitionCompleteCallback != null ) {
				_outTransitionCompleteCallback();
			}
			transistionActive = false;
			
			Destroy( gameObject );
		}

		public void Show() {
			// SetActiveRecursively switches this object and all its children.
			gameObject.SetActiveRecursively( true );
		}

		/// <summary>
		/// Passing true removes the panel through Dispose; passing false only deactivates it, so
		/// Show can bring it back.
		/// </summary>
		public void Hide( bool dispose ) {
			if( dispose ) {
				Dispose();
			}
			else {
				gameObject.SetActiveRecursively( false );
			}
		}
		
		/// <summary>
		/// Replaces any earlier callback; passing null clears it.
		/// </summary>
		public void SetInTransitionCompleteCallback( TransitionCompleteCallback callback ) {
			_inTransitionCompleteCallback = callback;
		}
		
		public void SetOutTransitionCompleteCallback( TransitionCompleteCallback callback ) {
			_outTransitionCompleteCallback = callback;
		}

		public void Dispose() {
			if( showTransitions ) {
				StartCoroutine( OutTransition() );
			}
			else {
				Destroy( gameObject );
			}
		}
	}
}

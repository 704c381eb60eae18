/*
 * Per-frame input poller that turns Android touches, or the left mouse button on other platforms,
 * into began, ended and active callbacks, plus a two-finger distance callback. Awake publishes the
 * latest instance through Instance. Update refreshes ActiveTouchCount, TouchPosition and
 * TouchDeltaPosition every frame. It fires callbacks only while no immediate-mode GUI control
 * holds the hot control, so presses on GUI buttons are not also passed to listeners. Handlers are
 * added and removed as multicast delegates, so several listeners can subscribe to each event.
 */
using UnityEngine;
using StemFramework;

namespace StemFramework.IO {
	public class InputController : MonoBehaviour {

		public delegate void TouchHandler( Vector3 touchPosition );
		public delegate void TouchDeltaHandler( float displacement );
	
		private TouchHandler _onTouchBeganHandler = null;
		private TouchHandler _onTouchEndHandler = null;
		private TouchHandler _onTouchActiveHandler = null;
		private TouchDeltaHandler _touchDeltaHandler = null;
		/// <summary>
		/// Position from the previous frame, used to compute TouchDeltaPosition. It is reset when a
		/// touch or press starts, so the first delta is zero.
		/// </summary>
		private Vector2 _lastMousePosition = Vector3.zero;

		private static InputController _instance;
		public static InputController Instance {
			get { return _instance; }
			private set { _instance = value; }
		}

		public int enabledTouchCount;
		private int _activeTouchCount = 0;
		public int ActiveTouchCount {
			get { return _activeTouchCount; }
			private set { _activeTouchCount = value; }
		}

		private Vector3 _touchPosition;
		public Vector3 TouchPosition {
			get { return _touchPosition; }
			private set { _touchPosition = value; }
		}

		private Vector3 _touchDeltaPosition;
		public Vector3 TouchDeltaPosition {
			get { return _touchDeltaPosition; }
			private set { _touchDeltaPosition = value; }
		}

		//0 when GUI is not active, i.e., user is not interacting with GUI
		private bool _guiNotActive = true;

		private void Awake() {
			Instance = this;
		}

		private void Update() {
			// Evaluated once per frame, before any callback can fire.
			_guiNotActive = GUIUtility.hotControl == 0;
			
			if( Application.platform == RuntimePlatform.Android ) {
				ActiveTouchCount = Input.touchCount;
				if( Input.touchCount > 0 ) {
					Touch[] actualTouches = Input.touches;

					if( Input.touchCount == 2 ) {
						// With exactly two touches the handler receives the current distance
						// between them, not its change since the last frame.
						float displacement = ( Input.touches[ 0 ].position - Input.touches[ 1 ].position ).magnitude;
						if( _touchDeltaHandler != null &&_guiNotActive ) {
							_touchDeltaHandler( displacement );
						}
					}
					
				    // Only the first touch drives the began, ended and active callbacks and the
				    // position properties.
				    Touch touch = Input.GetTouch( 0 );
				    if( touch.phase == TouchPhase.Began ) {
						_lastMousePosition = actualTouches[ 0 ].position;
				        if( _onTouchBeganHandler != null && _guiNotActive ) {
				        	_onTouchBeganHandler( touch.position );
				        }
				    }
				    
				    if( touch.phase == TouchPhase.Ended ) {
				        if( _onTouchEndHandler != null && _guiNotActive ) {
				        	_onTouchEndHandler( touch.position );
				        }
				    }
			        // The active callback fires on every frame a touch exists, including its Began
			        // and Ended frames.
			        if( _onTouchActiveHandler != null && _guiNotActive ) {
			        	_onTouchActiveHandler( touch.position );
			        }

					TouchPosition = actualTouches[ 0 ].position;
					TouchDeltaPosition = actualTouches[ 0 ].position - _lastMousePosition;
					
					_lastMousePosition = TouchPosition;
				}
			}
			else {
			    if( Input.GetMouseButtonDown( 0 ) ) {
			    	ActiveTouchCount = 1;
					_lastMousePosition = Input.mousePosition;
			        if( _onTouchBeganHandler != null && _guiNotActive ) {
			        	_onTouchBeganHandler( Input.mousePosition );
			        }
			    }
			    
			    if( Input.GetMouseButtonUp( 0 ) ) {
			    	ActiveTouchCount = 0;
			        if( _onTouchEndHandler != null && _guiNotActive ) {
			        	_onTouchEndHandler( Input.mousePosition );
			        }
			    }
			    
			    // GetMouseButton is also true on the press frame, so a single press fires both
			    // began and active in that frame.
			    if( Input.GetMouseButton( 0 ) ) {
			        if( _onTouchActiveHandler != null && _guiNotActive ) {
			        	_onTouchActiveHandler( Input.mousePosition );
			        }
			    }

				// Position and delta update every frame even with no button held, so the delta
				// follows mouse movement alone.
				TouchPosition = Input.mousePosition;
				TouchDeltaPosition = new Vector2( Input.mousePosition.x, Input.mousePosition.y ) - _lastMousePosition;
				
				_lastMousePosition = TouchPosition;
			}
		}
		
		/// <summary>
		/// Handlers are combined with +=. Adding the same handler twice makes it run twice per
		/// event, and each Remove call takes off one copy.
		/// </summary>
		public void SetTouchBeganHandler( TouchHandler touchBeganHandler ) {
			_onTouchBeganHandler += touchBeganHandler;
		}

		public void RemoveTouchBeganHandler( TouchHandler touchBeganHandler ) {
			_onTouchBeganHandler -= touchBeganHandler;
		}
		
		public void SetTouchEndHandler( TouchHandler touchEndHandler ) {
			_onTouchEndHandler += touchEndHandler;
		}

		public void RemoveTouchEndHandler( TouchHandler touchEndHandler ) {
			_onTouchEndHandler -= touchEndHandler;
		}

		public void SetTouchActiveHandler( TouchHandler touchActiveHandler ) {
			_onTouchActiveHandler += touchActiveHandler;
		}
		
		public void RemoveTouchActiveHandler( TouchHandler touchActiveHandler ) {
			_onTouchActiveHandler -= touchActiveHandler;
		}

		public void SetTouchDeltaHandler( TouchDeltaHandler touchDeltaHandler ) {
			_touchDeltaHandler += touchDeltaHandler;
		}
		
		public void RemoveTouchDeltaHandler( TouchDeltaHandler touchDeltaHandler ) {
			_touchDeltaHandler -= touchDeltaHandler;
		}

		/// <summary>
		/// Write-only switch passed straight to Unity's Input.multiTouchEnabled.
		/// </summary>
		public bool MultiTouchEnabled {
			set { Input.multiTouchEnabled = value; }
		}
	}
}

/*
 * Turns raw device input into one pointer stream each frame. Awake stores the instance and picks
 * touch mode on Android and iPhone, otherwise mouse mode. Update reads the first touch or the left
 * mouse button, refreshes TouchPosition, ActiveTouchCount and TouchDeltaPosition, calls
 * PanelManager.Instance.Update, and raises the began, end and active callbacks with the screen
 * position. Callbacks fire only while no IMGUI control holds the pointer. In touch mode two
 * fingers also send their distance to the delta handler, and OnGUI draws a marker at the pointer
 * while it is down.
 */
using UnityEngine;
using PhotonLink.Panels;

namespace PhotonLink.IO {
    public class InputManager : MonoBehaviour {

        public delegate void TouchHandler(Vector3 touchPosition);
        /// <summary>
        /// Receives the pixel distance between two touches, not the change in that distance.
        /// </summary>
        public delegate void TouchDeltaHandler(float displacement);

        /// <summary>
        /// Singleton access
        /// </summary>
        public static InputManager Instance {
            get; private set;
        }

        public Texture touchMarker;

        // Touch
        private TouchHandler _onTouchBeganHandler = null;
        private TouchHandler _onTouchEndHandler = null;
        private TouchHandler _onTouchActiveHandler = null;
        private TouchDeltaHandler _touchDeltaHandler = null;

        /// <summary>
        /// The previous frame's pointer position, from which TouchDeltaPosition is derived.
        /// </summary>
        private Vector2 _lastMousePosition = Vector3.zero;
        /// <summary>
        /// True when GUIUtility.hotControl is 0, meaning no IMGUI control owns the pointer; every
        /// callback checks this flag.
        /// </summary>
        private bool _guiControlInActive = true;
        private bool _isTouchInputPlatform = false;

        /// <summary>
        /// A 20-by-20 pixel rectangle that OnGUI re-centers on the pointer.
        /// </summary>
        private Rect _touchMarkerRect = new Rect(0, 0, 20, 20);

        /// <summary>
        /// turn on and off the touch marker so that the touch position
        /// is marked when touch is present. This marker is useful 
        /// during development and debugging.
        /// </summary>
        public bool enableTouchMarker {
            get; set;
        }

        public int ActiveTouchCount {
            get; private set;
        }


        public Vector3 TouchPosition {
            get; private set;
        }
        public Vector3 TouchDeltaPosition {
            get; private set;
        }
        public bool isTouchInputPlatform {
            get {
                return _isTouchInputPlatform;
            }
        }

        void Awake() {
            Instance = this;
            // This is fixed at startup; editor and desktop builds always use the mouse branch.
            _isTouchInputPlatform = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
            // The marker is on by default and can be switched off through the property.
            enableTouchMarker = true;
        }

        void Update() {
            if (_isTouchInputPlatform) {
                // With no touches nothing is updated, so the properties keep their last values.
                if (Input.touchCount > 0) {
                    Touch[] touches = Input.touches;
                    ActiveTouchCount = touches.Length;
                    TouchPosition = touches[0].position;
                    PanelManager.Instance.Update();
                    _guiControlInActive = GUIUtility.hotControl == 0;

                    // For example, touches at (100,0) and (400,400) give a distance of 500. The
                    // delta handler fires every frame while exactly two fingers are down.
                    if (ActiveTouchCount == 2) { // if there are two active touches
                        float deltaDistance = (touches[0].position - touches[1].position).magnitude;
                        if (_touchDeltaHandler != null && this._guiControlInActive)
                            _touchDeltaHandler(deltaDistance);
                    }

                    // Resetting _lastMousePosition on Began makes TouchDeltaPosition zero on the
                    // first frame of a touch.
                    if (touches[0].phase == TouchPhase.Began) {
                        _lastMousePosition = touches[0].position;
                        if (_onTouchBeganHandler != null && _guiControlInActive) {
                            this._onTouchBeganHandler((Vector3)touches[0].position);
                        }
                    }

                    if (touches[0].phase == TouchPhase.Ended) {
                        // Setting the count to 0 hides the marker, even though the touch is still
                        // reported this frame.
                        ActiveTouchCount = 0;
                        if (_onTouchEndHandler != null && _guiControlInActive) {
                            this._onTouchEndHandler((Vector3)touches[0].position);
                        }
                    }

                    // The active handler fires on every frame with a touch, including the Began
                    // and Ended frames.
                    if (_onTouchActiveHandler != null && _guiControlInActive) {
                        this._onTouchActiveHandler((Vector3)touches[0].position);
                    }

                    // This delta is the first touch's movement since the previous frame; e.g.,
                    // from (50,50) to (60,45) it is (10,-5).
                    TouchDeltaPosition = touches[0].position - _lastMousePosition;
                    _lastMousePosition = TouchPosition;
                }
            }
            else {
                _guiControlInActive = GUIUtility.hotControl == 0;
                TouchPosition = Input.mousePosition;

                // Mouse mode mirrors touch mode, with the left button standing in for the first
                // finger.
                if (Input.GetMouseButtonDown(0)) {
                    PanelManager.Instance.Update();
                    ActiveTouchCount = 1;
                    _lastMousePosition = Input.mousePosition;
                    if (_onTouchBeganHandler != null && _guiControlInActive) {
                        this._onTouchBeganHandler(Input.mousePosition);
                    }
                }

                if (Input.GetMouseButtonUp(0)) {
                    PanelManager.Instance.Update();
                    ActiveTouchCount = 0;
                    if (_onTouchEndHandler != null && _guiControlInActive) {
                        this._onTouchEndHandler(Input.mousePosition);
                    }
                }

                // GetMouseButton is also true on the press frame, so the active handler fires in
                // the same frame as the began handler.
                if (Input.GetMouseButton(0)) {
                    PanelManager.Instance.Update();
                    if (_onTouchActiveHandler != null && _guiControlInActive) {
                        this._onTouchActiveHandler(Input.mousePosition);
                    }
                }
                // The delta is updated every frame, even with no button held, so plain mouse
                // movement also changes it.
                TouchDeltaPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - _lastMousePosition;
                _lastMousePosition = TouchPosition;
            }
        }

        void OnGUI() {
            if (enableTouchMarker && ActiveTouchCount > 0) {
                // GUI y runs downward, so the y value is flipped; on a 1080-pixel screen a pointer
                // at y=100 is drawn at 980.
                _touchMarkerRect.center = new Vector2(TouchPosition.x, Screen.height - TouchPosition.y);
                GUI.DrawTexture(_touchMarkerRect, touchMarker);
            }
        }

        /// <summary>
        /// Handlers are combined with +=, so the same handler added twice is called twice per
        /// event.
        /// </summary>
        public void SetTouchBeganHandler(TouchHandler touchBeganHandler) {
            this._onTouchBeganHandler += touchBeganHandler;
        }

        public void RemoveTouchBeganHandler(TouchHandler touchBeganHandler) {
            this._onTouchBeganHandler -= touchBeganHandler;
        }

        public void SetTouchEndHandler(TouchHandler touchEndHandler) {
            this._onTouchEndHandler += touchEndHandler;
        }

        public void RemoveTouchEndHandler(TouchHandler touchEndHandler) {
            this._onTouchEndHandler -= touchEndHandler;
        }

        public void SetTouchActiveHandler(TouchHandler touchActiveHandler) {
            this._onTouchActiveHandler += touchActiveHandler;
        }

        public void RemoveTouchActiveHandler(TouchHandler touchActiveHandler) {
            this._onTouchActiveHandler -= touchActiveHandler;
        }

        public void SetTouchDeltaHandler(TouchDeltaHandler touchDeltaHandler) {
            this._touchDeltaHandler += touchDeltaHandler;
        }

        public void RemoveTouchDeltaHandler(TouchDeltaHandler touchDeltaHandler) {
            this._touchDeltaHandler -= touchDeltaHandler;
        }

        /// <summary>
        /// Toggles multi-touch on devices
        /// </summary>
        public bool MultiTouchEnabled {
            // Write-only: it sets Unity's multiTouchEnabled flag and offers no getter.
            set {
                Input.multiTouchEnabled = value;
            }
        }
    }
}

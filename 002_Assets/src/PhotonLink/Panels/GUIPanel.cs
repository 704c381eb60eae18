using System;
using System.Collections;
using UnityEngine;
using StemFramework.Analytics;
using StemFramework.UI;
using PhotonLink.Data;

namespace PhotonLink.Panels
{
	/// <summary>
	/// Base for immediate-mode GUI panels. Show registers the panel with PanelManager and Hide
	/// removes it, optionally animating in and out with curves taken from GameUI.
	/// </summary>
	public abstract class GUIPanel : MonoBehaviour, IGUIPanel
	{
		public delegate void OnButtonClickedCallback();
		public delegate void TransitionCompleteCallback();

		// Public members
		public string modalStyle = "modal";
		public bool enableGUILayout  = false;
		public int depth = 100; //High value for panels and overlays, low value for backgrounds

		public PanelAnimationType inTransitionType;
		public PanelAnimationProperty inTransitionProperty;
		public Vector2 inTransitionInitialValues;
		public float inTransitionDelay;
		
		public PanelAnimationType outTransitionType;
		public PanelAnimationProperty outTransitionProperty;
		public Vector2 outTransitionFinalValues;
		public float outTransitionDelay;
		
		public GUISkin guiSkin;
		public bool isModal;
		public bool enableOutsidePanelClickedCallback;
		public bool enableClickThrough;
		public bool showPanelContainerBounds;

		// Private members
		private AnimationCurve _inTransitionCurve = null;
		private AnimationCurve _outTransitionCurve = null;
		/// <summary>
		/// Sign applied to the curve value each frame. _transitionDirectionX is used only for the
		/// xy property, where x and y can move opposite ways.
		/// </summary>
		private int _transitionDirection = 1;
		private int _transitionDirectionX = 1;
		private float _elapsedTime = 0.0f;
		private float _deltaX = 0.0f;
		private float _deltaY = 0.0f;
		private float _deltaWidthPercent = 0.0f;
		private float _deltaHeightPercent = 0.0f;
		private float _inTransitionTime = 0.0f;
		private float _outTransitionTime = 0.0f;

		private Coroutine _inTransitionCoroutine = null;
		private TransitionCompleteCallback _inTransitionCompleteCallback = null;
		private TransitionCompleteCallback _outTransitionCompleteCallback = null;
		private OnButtonClickedCallback _outsidePanelClickedCallback = null;

		private bool _fluidGUIEnabled = true;

		// We track if this panel gets popped to mitigate issues
		// regarding destroying the game object while the panel is being
		// transitioned to hide. OnDisable and OnDestroy both call PopPanel
		// so there is a possibility of the pop getting missed, or worse
		// happening twice.
		private bool _panelPopped = false;

		// Alpha value when the property of the transition is alpha
		private float _alpha = 1.0f;
		private Color _panelColor = Color.white;

		/// <summary>
		/// Captured in Awake so OnGUI can swap back from targetDevicePanelContainer; scale deltas
		/// are also measured against it.
		/// </summary>
		private GUIItem _originalPanelContainer = null;
		public bool enableTargetDeviceResolution;
		public GUIItem panelContainer;
		public GUIItem targetDevicePanelContainer;

		private bool _guiEnabled;
		
		public virtual bool guiEnabled
		{
			get
			{
				return _guiEnabled;
			}
			set
			{
				_guiEnabled = value;
			}
		}

		private bool _transistionActive;
		
		public bool transistionActive
		{
			get
			{
				return _transistionActive;
			}
			private set
			{
				_transistionActive = value;
			}
		}

		protected virtual void DisableFluidGUI()
		{
			_fluidGUIEnabled = false;
			// The returned Rect is discarded. The call runs while isFluid is still true, so keep
			// it before the next line.
			panelContainer.pRect.GetRect(GUIUtils.ScreenRect);
			panelContainer.pRect.isFluid = false;
		}

		protected virtual void EnableFluidGUI()
		{
			_fluidGUIEnabled = true;
			panelContainer.pRect.isFluid = true;
		}
		
		protected virtual void Awake()
		{
			transistionActive = false;
			useGUILayout = enableGUILayout;
			guiEnabled = true;
			_originalPanelContainer = panelContainer;
			// Always forced off at startup, whatever the inspector value.
			enableTargetDeviceResolution = false;
		}
		
		protected virtual void Start()
		{
			// Every panel shows itself, and so joins the PanelManager stack, on its first Start.
			Show ();
		}
		
		protected virtual void Update()
		{
		}
		
		protected virtual void OnEnable()
		{
		}
		
		protected virtual void OnDisable()
		{
		}
		
		protected virtual void OnGUI()
		{
			// Only fire the outside panel clicked event when the left mouse button is released
			if (enableOutsidePanelClickedCallback)
			{
		        // This check runs before GUI.enabled is applied, so outside clicks fire even while
		        // guiEnabled is false. It only works when a callback was set and
		        // enableOutsidePanelClickedCallback is on.
		        if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
		        {
					if(!panelContainer.pRect.GetRect().Contains(Event.current.mousePosition)) 
					{
						if (_outsidePanelClickedCallback != null)
						{
		                	_outsidePanelClickedCallback();
						}
					}
		        }
			}
			GUI.enabled = guiEnabled;
			GUI.skin = guiSkin;
			GUI.depth = depth;
			
			if (transistionActive && (inTransitionProperty == PanelAnimationProperty.alpha || outTransitionProperty == PanelAnimationProperty.alpha))
			{
				_panelColor.a = _alpha;
				GUI.color = _panelColor;
			}	
			
			if (isModal)
			{
				// Dim the screen so that buttons on the lower panel dont accept events
				GUI.Box(new Rect(0.0f, 0.0f, Screen.width, Screen.height), "", modalStyle);
			}
			
			// The container is swapped on every OnGUI call, so toggling this flag takes effect on
			// the next frame.
			if (enableTargetDeviceResolution)
			{
				panelContainer = targetDevicePanelContainer;
				if(Application.isEditor)
				{
					//only scales to the editor screen
					GUIUtility.ScaleAroundPivot(GameUI.Instance.GetScaleProfile(), GameUI.Instance.scalePivot);
				}
				if(_fluidGUIEnabled)
					GUI.Box(panelContainer.pRect.GetRect(GUIUtils.ScreenRect), panelContainer.label, panelContainer.style);	
				else
					GUI.Box(panelContainer.pRect.GetRect(), panelContainer.label, panelContainer.style);	
			}
			else
			{
				panelContainer = _originalPanelContainer;
				if(_fluidGUIEnabled)
				{
					GUI.Box(panelContainer.pRect.GetRect(GUIUtils.ScreenRect), panelContainer.label, panelContainer.style);
					if (showPanelContainerBounds)
					{
						GUI.Box(panelContainer.pRect.GetRect(GUIUtils.ScreenRect), "", "box");			
					}
				}
				else
					GUI.Box(panelContainer.pRect.GetRect(), panelContainer.label, panelContainer.style);	
			}
		}
		
		protected virtual void OnDestroy()
		{
		}
		
		// Public methods
		public virtual void SetRelativeScreenSpacePosition(Vector2 position)
		{
			panelContainer.pRect.verticalAlignment = PercentRect.VerticalAlignment.Middle;
			panelContainer.pRect.horizontalAlignment = PercentRect.HorizontalAlignment.Center;
			// Converts a bottom-left-origin screen point to percentages with y flipped. For
			// example, on 1920x1080, (960, 270) gives xPercent 50 and yPercent 75.
			panelContainer.pRect.xPercent = (position.x / Screen.width) * 100.0f;
			panelContainer.pRect.yPercent = ((Screen.height - position.y) / Screen.height) * 100.0f;
			panelContainer.pRect.isDirty = true;
		}
		
		public void SetScreenSpacePosition(Vector2 position)
		{
			panelContainer.pRect.minX = position.x;
			panelContainer.pRect.maxX = position.x;
			// Flips y into GUI's top-left origin. For example, at height 1080, y 200 becomes 880.
			// Min and max are equal, pinning the point.
			panelContainer.pRect.minY = Screen.height - position.y;
			panelContainer.pRect.maxY = Screen.height - position.y;
		}
		
		public void Show()
		{
			gameObject.SetActive(true);
			// Don't add click through panels to the stack
			if (!enableClickThrough)
			{
				// Click-through panels never enter the stack, and Hide and Dispose skip removing
				// them for the same reason.
				PanelManager.Instance.AddPanel(this);
			}
			// Reset so a re-shown panel will be removed again by Hide or Dispose.
			_panelPopped = false;
			if (inTransitionType != PanelAnimationType.none)
			{
				// Grab the transition curve
				_inTransitionCurve = GameUI.Instance.GetPanelAnimationCurve(inTransitionType);
				
				// Setup in transition
				SetupInTransition();
				
				if (_inTransitionCurve.keys.Length == 0)
				{
					Debug.LogError("Error: The in transition curve is empty!");
				}
				else
				{
					// The transition length is the time of the curve's last key.
					_inTransitionTime = _inTransitionCurve.keys[_inTransitionCurve.keys.Length - 1].time;
					_inTransitionCoroutine = StartCoroutine(InTransition());
				}
			}
		}
		
		public void Hide(bool dispose = false)
		{
			// With an out transition, removal and deactivation wait for OutTransition. With an
			// empty curve, nothing is removed and no callback runs.
			if (outTransitionType != PanelAnimationType.none)
			{
				// Grab the transition curve
				_outTransitionCurve = GameUI.Instance.GetPanelAnimationCurve(outTransitionType);
				
				// Setup out transition
				SetupOutTransition();
				
				if (_outTransitionCurve.keys.Length == 0)
				{
					Debug.LogError("Error: The out transition curve is empty!");
				}
				else
				{
					_outTransitionTime = _outTransitionCurve.keys[_outTransitionCurve.keys.Length - 1].time;
					if (_inTransitionCoroutine != null)
					{
						// Stopping the in coroutine skips its EnableFluidGUI call and its
						// completion callback.
						StopCoroutine(_inTransitionCoroutine);
					}
					StartCoroutine(OutTransition(dispose));
				}
			}
			else
			{
				// Remove from stack
				if (isModal)
				{
					PanelManager.Instance.PopModalPanel();
				}
				else
				{
					if (!enableClickThrough)
					{
						PanelManager.Instance.RemovePanel(this);
					}
				}
				
				// Marks the pop so Dispose does not pop a second time.
				_panelPopped = true;
		
				// Here the callback runs while the object is still active. OutTransition runs it
				// after deactivating.
				if (_outTransitionCompleteCallback != null)
				{
					_outTransitionCompleteCallback();
				}
				
				if (dispose)
				{
					Dispose();
				}
				else
				{
					// disable game object
					gameObject.SetActive(false);
				}
			}
		}
		
		private void SetupInTransition()
		{
			float xPosition = 0.0f;
			float yPosition = 0.0f;
			
			switch (inTransitionProperty)
			{
			case PanelAnimationProperty.scale:
				// The panel snaps to the initial size, and the delta is the distance back to its
				// original size.
				_deltaWidthPercent = _originalPanelContainer.pRect.wPercent - inTransitionInitialValues.x;
				_deltaHeightPercent = _originalPanelContainer.pRect.hPercent - inTransitionInitialValues.y;
				panelContainer.pRect.wPercent = inTransitionInitialValues.x;
				panelContainer.pRect.hPercent = inTransitionInitialValues.y;
				_transitionDirection = 1;
				break;
				
			case PanelAnimationProperty.x:
				
				DisableFluidGUI();
				
				// Percent of the screen to pixels. For example, 100 on a 1920-wide screen gives
				// 1920. For a panel at x 480, the direction becomes -1 and the delta 1440, so a
				// curve rising 0 to 1 moves x from 1920 back to 480.
				xPosition = inTransitionInitialValues.x * 0.01f * Screen.width;
				
				// Figure out the direction we are going to be moving in
				_transitionDirection = panelContainer.pRect.x < xPosition ? -1 : 1; 
				
				// Calculate the X delta used by the transition
				_deltaX = Mathf.Abs(xPosition - panelContainer.pRect.x);
				
				panelContainer.pRect.x = xPosition;
				break;
				
			case PanelAnimationProperty.y:
				
				DisableFluidGUI();
				
				yPosition = inTransitionInitialValues.y * 0.01f * Screen.height;
				
				// Figure out the direction we are going to be moving in
				_transitionDirection = panelContainer.pRect.y < yPosition ? -1 : 1; 
				
				// Calculate the Y delta used by the transition
				_deltaY = Mathf.Abs(yPosition - panelContainer.pRect.y);
				
				panelContainer.pRect.y = yPosition;
				break;
				
			case PanelAnimationProperty.xy:
				
				DisableFluidGUI();
				
				xPosition = inTransitionInitialValues.x * 0.01f * Screen.width;
				
				// Figure out the direction we are going to be moving in
				_transitionDirectionX = panelContainer.pRect.x < xPosition ? -1 : 1; 
				
				// Calculate the X delta used by the transition
				_deltaX = Mathf.Abs(xPosition - panelContainer.pRect.x);
				
				panelContainer.pRect.x = xPosition;
				
				yPosition = inTransitionInitialValues.y * 0.01f * Screen.height;
				
				// Figure out the direction we are going to be moving in
				_transitionDirection = panelContainer.pRect.y < yPosition ? -1 : 1; 
				
				// Calculate the Y delta used by the transition
				_deltaY = Mathf.Abs(yPosition - panelContainer.pRect.y);
				
				panelContainer.pRect.y = yPosition;
				break;
				
			case PanelAnimationProperty.alpha:
				// InTransition writes the curve value straight into _alpha, so an alpha curve
				// should run from 0 to 1.
				_alpha = inTransitionInitialValues.x;
				_transitionDirection = 1;
				break;
			}
		}
		
		/// <summary>
		/// Unlike SetupInTransition, this does not move the panel; the signs are flipped because
		/// the target is the far end. For example, at x 480 heading to 1920, direction is 1 and
		/// delta 1440.
		/// </summary>
		private void SetupOutTransition()
		{
			float xPosition = 0.0f;
			float yPosition = 0.0f;
			
			switch (outTransitionProperty)
			{
			case PanelAnimationProperty.scale:
				_deltaWidthPercent = _originalPanelContainer.pRect.wPercent - outTransitionFinalValues.x;
				_deltaHeightPercent = _originalPanelContainer.pRect.hPercent - outTransitionFinalValues.y;
				// Direction -1 with delta (original - final) makes a curve value of 1 land exactly
				// on the final size.
				_transitionDirection = -1;
				break;
				
			case PanelAnimationProperty.x:
				
				DisableFluidGUI();
				
				xPosition = outTransitionFinalValues.x * 0.01f * Screen.width;
				// Figure out the direction we are going to be moving in
				_transitionDirection = panelContainer.pRect.x < xPosition ? 1 : -1; 
				

				
				// Calculate the X delta used by the transition
				_deltaX = Mathf.Abs(xPosition - panelContainer.pRect.x);
				

				break;
				
			case PanelAnimationProperty.y:
				
				DisableFluidGUI();
				
				yPosition = outTransitionFinalValues.y * 0.01f * Screen.height;
				// Figure out the direction we are going to be moving in
				_transitionDirection = panelContainer.pRect.y < yPosition ? 1 : -1; 
				

				
				// Calculate the Y delta used by the transition
				_deltaY = Mathf.Abs(yPosition - panelContainer.pRect.y);
				

				break;
				
			case PanelAnimationProperty.xy:
				
				DisableFluidGUI();
				
				xPosition = outTransitionFinalValues.x * 0.01f * Screen.width;
				// Figure out the direction we are going to be moving in
				_transitionDirectionX = panelContainer.pRect.x < xPosition ? 1 : -1; 

				// Calculate the X delta used by the transition
				_deltaX = Mathf.Abs(xPosition - panelContainer.pRect.x);

				yPosition = outTransitionFinalValues.y * 0.01f * Screen.height;
				// Figure out the direction we are going to be moving in
				_transitionDirection = panelContainer.pRect.y < yPosition ? 1 : -1; 

				// Calculate the Y delta used by the transition
				_deltaY = Mathf.Abs(yPosition - panelContainer.pRect.y);

				break;
				
			case PanelAnimationProperty.alpha:
				// Alpha starts off at full
				_transitionDirection = 1;
				break;
			}
		}
		
		protected IEnumerator InTransition()
		{
			transistionActive = true;
			yield return new WaitForSeconds(inTransitionDelay);
			float d = 0.0f;
			float initialX = 0.0f;
			float initialY = 0.0f;
			float initialWidthPercent = 0.0f;
			float initialHeightPercent = 0.0f;
			
			
			_elapsedTime=0.0f;
			// Start values are read after the delay, so changes made during the wait are kept.
			initialX = panelContainer.pRect.x;
			initialY = panelContainer.pRect.y;
			initialWidthPercent = panelContainer.pRect.wPercent;
			initialHeightPercent = panelContainer.pRect.hPercent;
			while(true)
			{
				d = _inTransitionCurve.Evaluate(_elapsedTime) * _transitionDirection;
				switch(inTransitionProperty)
				{
				case PanelAnimationProperty.scale:
					panelContainer.pRect.hPercent = initialHeightPercent + d * _deltaHeightPercent;
					panelContainer.pRect.wPercent = initialWidthPercent + d * _deltaWidthPercent;
					break;
				case PanelAnimationProperty.x:
					panelContainer.pRect.x = initialX + d * _deltaX;
					break;
				case PanelAnimationProperty.y:
					panelContainer.pRect.y = initialY + d * _deltaY;
					break;
				case PanelAnimationProperty.xy:
					// x uses its own sign; d already carries the y sign.
					panelContainer.pRect.x = initialX + _inTransitionCurve.Evaluate(_elapsedTime) * _transitionDirectionX * _deltaX;
					panelContainer.pRect.y = initialY + d * _deltaY;
					break;
				case PanelAnimationProperty.alpha:
					_alpha = d;
					break;
				}
				panelContainer.pRect.isDirty = true;
				
				// Check to see if we need to keep going
				if (_elapsedTime >= _inTransitionTime)
				{
					panelContainer.pRect.isDirty = true;
					break;
				}
				
				_elapsedTime += Time.deltaTime;
				yield return null;
			}
			transistionActive = false;
			// Restores fluid layout that the x, y and xy setups turned off.
			EnableFluidGUI();
			if (_inTransitionCompleteCallback != null)
			{
				_inTransitionCompleteCallback();
			}
		}
		
		protected IEnumerator OutTransition(bool dispose)
		{
			transistionActive = true;
			yield return new WaitForSeconds(outTransitionDelay);
			float d = 0.0f;
			float initialX = 0.0f;
			float initialY = 0.0f;
			float initialWidthPercent = 0.0f;
			float initialHeightPercent = 0.0f;
			
			
			_elapsedTime=0.0f;
			initialX = panelContainer.pRect.x;
			initialY = panelContainer.pRect.y;
			initialWidthPercent = panelContainer.pRect.wPercent;
			initialHeightPercent = panelContainer.pRect.hPercent;
			while(true)
			{
				d = _outTransitionCurve.Evaluate(_elapsedTime) * _transitionDirection;		
				switch(outTransitionProperty)
				{
				case PanelAnimationProperty.scale:
					panelContainer.pRect.hPercent = initialHeightPercent + d * _deltaHeightPercent;
					panelContainer.pRect.wPercent = initialWidthPercent + d * _deltaWidthPercent;
					break;
				case PanelAnimationProperty.x:
					panelContainer.pRect.x = initialX + d * _deltaX;
					break;
				case PanelAnimationProperty.y:
					panelContainer.pRect.y = initialY + d * _deltaY;
					break;
				case PanelAnimationProperty.xy:
					panelContainer.pRect.x = initialX + _outTransitionCurve.Evaluate(_elapsedTime) * _transitionDirectionX * _deltaX;
					panelContainer.pRect.y = initialY + d * _deltaY;
					break;
				case PanelAnimationProperty.alpha:
					_alpha = 1.0f - d;
					break;
				}

				panelContainer.pRect.isDirty = true;

				
				// Check to see if we need to keep going
				if (_elapsedTime >= _outTransitionTime)
				{
					panelContainer.pRect.isDirty = true;
					break;
				}

				_elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			//Remove the panel
			if (isModal)
			{
				// Modal panels are popped as the top modal rather than removed by reference.
				PanelManager.Instance.PopModalPanel();
			}
			else
			{
				if (!enableClickThrough)
				{
					PanelManager.Instance.RemovePanel(this);
				}
			}
			
			_panelPopped = true;
			
			transistionActive = false;
			EnableFluidGUI();
			
			// disable game object
			gameObject.SetActive(false);
	
			if (_outTransitionCompleteCallback != null)
			{
				_outTransitionCompleteCallback();
			}
			
			if (dispose)
			{
				Dispose();
			}
		}
		
		public void SetInTransitionCompleteCallback(TransitionCompleteCallback callback)
		{
			_inTransitionCompleteCallback = callback;
		}
		
		public void SetOutTransitionCompleteCallback(TransitionCompleteCallback callback)
		{
			_outTransitionCompleteCallback = callback;
		}
				
		public void SetOutsidePanelClickCallback(OnButtonClickedCallback callback)
		{
			_outsidePanelClickedCallback = callback;
		}
		
		public void Dispose()
		{
			//Remove the panel
			if (!_panelPopped)
			{
				if (isModal)
				{
					PanelManager.Instance.PopModalPanel();
				}
				else
				{
					if (!enableClickThrough)
					{
						PanelManager.Instance.RemovePanel(this);
					}
				}
			}
			
			Destroy (gameObject);
		}
	}
}

/*
 * The player drags a slider across six colour bands to pick the filter colour for an incoming
 * light ray, then confirms with the Go button or a click outside the panel. Update scrolls the
 * shown waveform texture and turns the drag into a slider position. DetectColor maps that position
 * to a PhotonType, and OnGUI draws the wavelength images or warnings and fires the picked-colour
 * callback. SetIncomingLight and SetDefaultColor set the starting state by moving the mask and the
 * waveform layer objects.
 */
using UnityEngine;
using StemFramework;
using StemFramework.UI;
using PhotonLink.Data;
using StemFramework.Analytics;

namespace PhotonLink.Panels
{
	public class LightFilterPanel : GUIPanel
	{
		private const float _waveformSpeed = 1f;

		private PhotonType _currentColor = PhotonType.Green;
		private PhotonType _incomingColor = PhotonType.White;
		private bool 	  _incomingLight = true;
		private bool		_incomingWhite = true;
		/// <summary>
		/// Layer whose material is scrolled in each Update. The selected layer sits at local y 1,
		/// and SetIncomingLight and DetectColor drop the previous layer back to zero when they
		/// switch.
		/// </summary>
		private GameObject	_currentWaveform = null;
		private Texture		_currentColorMarker = null;
		private float		_waveformTimer = 0f;
		/// <summary>
		/// Set by a press inside the frame and cleared on release or by Go; while it is set, Update
		/// moves the slider with the pointer.
		/// </summary>
		private bool		_isSliding = false;
		
		public GUIImage 	frame			= null;
		public GUIItem		filterLabel		= null;
		public GUIImage		inputWavelength	= null;
		public GUIItem		inputWarning	= null;
		public GUIImage		outputWavelength = null;
		public GUIItem		outputWarning	= null;
		public GUIImage		sliderIcon		= null;
		public GUIItem		sliderBox		= null;
		public GUIImage		colorMarker		= null;
		public GUIImage		goButton		= null;

		public GameObject   filterUI        = null;
		public GameObject[] colorLayers		= null;
		public GameObject	mask			= null;
		public GameObject	inputMask		= null;
		public Texture[]	colorMarkers	= null;
		public Texture[]	colorWavelengths= null;	
		
		public PhotonType StartColor {get; private set;}

		protected override void DisableFluidGUI()
		{
			base.DisableFluidGUI();
			frame.pRect.isFluid 			= false;
			filterLabel.pRect.isFluid		= false;
			inputWavelength.pRect.isFluid	= false;
			inputWarning.pRect.isFluid		= false;
			outputWavelength.pRect.isFluid	= false;
			outputWarning.pRect.isFluid		= false;
			sliderIcon.pRect.isFluid		= false;
			sliderBox.pRect.isFluid			= false;
			colorMarker.pRect.isFluid		= false;
			goButton.pRect.isFluid			= false;
			
		}
		
		protected override void EnableFluidGUI()
		{
			base.EnableFluidGUI();
			frame.pRect.isFluid 			= true;
			filterLabel.pRect.isFluid		= true;
			inputWavelength.pRect.isFluid	= true;
			inputWarning.pRect.isFluid		= true;
			outputWavelength.pRect.isFluid	= true;
			outputWarning.pRect.isFluid		= true;
			sliderIcon.pRect.isFluid		= true;
			sliderBox.pRect.isFluid			= true;
			colorMarker.pRect.isFluid		= true;
			goButton.pRect.isFluid			= true;
		}

		protected override void Awake()
		{
			base.Awake();
			// These defaults give Update a layer and OnGUI a marker before any colour is set.
			_currentWaveform = colorLayers[0];
			_currentColorMarker = colorMarkers[0];

			GameObject levelGround = GameManager.Instance.levelGrid.GetComponent<LevelGrid>().gridFrame;

			if(levelGround != null)
			{
				// The panel is parented under a hook on the level grid frame if there is one,
				// otherwise under a slot on the main camera. The local transform is then reset so
				// the panel sits exactly on that anchor.
				this.gameObject.transform.parent = levelGround.transform.Find("FilterUIHook");
			}
			else
			{
				this.gameObject.transform.parent = Camera.main.transform.Find("FilterUISlot");
			}


			this.gameObject.transform.localPosition = Vector3.zero;
			this.gameObject.transform.localEulerAngles = Vector3.zero;
			this.gameObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		}

		protected override void Start()
        {
            base.Start();

			//Calculate Scale to keep panel asepcts intact
			float panelContainerPercent		= panelContainer.pRect.hPercent / 100.0f;
			float frameContainerPercent 	= frame.pRect.hPercent / 100.0f;

			// The width follows the height to keep a 1468 by 417 proportion. A container height of
			// 50%, a frame height of 80% and a 1000-pixel screen give 400 px, a scale of 0.959 and
			// a width of 1408 px, so a 1920-wide screen gets a wPercent of about 73.3.
			float frameHeight 				= panelContainerPercent * Screen.height * frameContainerPercent;

			float scale						= frameHeight / 417.0f;

			float posterWidth				= 1468.0f * scale;

			float widthPercent				= posterWidth / Screen.width;

			panelContainer.pRect.wPercent	= widthPercent * 100.0f;
		}

		public void SetDefaultColor(PhotonType color)
		{
			_currentColor = color;

			// Each band spans a sixth of the slider box, and the icon goes to the centre of band
			// number color plus an eighth of its own width. For example, a box width of 60, an
			// icon width of 8 and colour 3 give 10 × 2.5 + 1 = 26. Layers and markers are indexed
			// by the value minus one, while colorWavelengths uses the raw value.
			float sliderBoxWidth	= ((1.0f / 6.0f) * sliderBox.pRect.wPercent);
			float sliderX			= sliderBoxWidth * ((int)color - 0.5f) + sliderIcon.pRect.wPercent / 8.0f;
			sliderIcon.pRect.xPercent = sliderX;

			_currentWaveform = colorLayers[(int)color - 1];
			
			if(_incomingLight)
			{
				_currentWaveform.transform.localPosition = new Vector3(0,1.0f,0);
			}

			_currentColorMarker = colorMarkers[(int)color - 1];
			outputWavelength.image = colorWavelengths[(int)_currentColor];
		}

		public void SetIncomingLight(LightRay inputLight)
		{
			Vector3 maskPos = mask.transform.localPosition;

			// With no ray, the input mask is shown and the main mask is raised to y 1.5; OnGUI
			// then shows the input warning.
			if(inputLight == null)
			{
				_incomingLight = false;
				inputMask.SetActive(true);
				mask.transform.localPosition = new Vector3(maskPos.x, 1.5f, maskPos.z);
				return;
			}

			_incomingLight 				= true;
			_incomingWhite 				= inputLight.data.photonType == PhotonType.White;
			_incomingColor 				= inputLight.data.photonType;
			inputWavelength.image = colorWavelengths[(int)inputLight.data.photonType];

			// White input hides the input mask and leaves the waveform following the slider. For
			// coloured input, the mask drops to 0.5 only when the filter colour matches.
			inputMask.SetActive(!_incomingWhite);

			if(!_incomingWhite)
			{
				Vector3 inputMaskPos = inputMask.transform.localPosition;
				inputMask.transform.localPosition = new Vector3(inputMaskPos.x, 0.5f, inputMaskPos.z);

				if(_incomingColor == _currentColor)
				{
					mask.transform.localPosition = new Vector3(maskPos.x, 0.5f, maskPos.z);
				}
				else
				{
					mask.transform.localPosition = new Vector3(maskPos.x, 1.5f, maskPos.z);
				}

				_currentWaveform.transform.localPosition = Vector3.zero;
				// For coloured input, the shown waveform is the incoming colour's layer and not
				// the filter's.
				_currentWaveform = colorLayers[(int)_incomingColor - 1];
				_currentWaveform.transform.localPosition = new Vector3(0,1.0f,0);
			}

			StartColor = inputLight.data.photonType;
		}

		private void DetectColor()
		{
			// Converts the icon's xPercent into its centre as a percent across the box, then into
			// a band from 1 to 6. For example, xPercent 40, box width 60 and icon width 8 give 40
			// × 1.4 − 20 + 4 = 40, and (int)(40 × 6 / 100) + 1 = 3. The clamp keeps drags past
			// either end on the first or last band.
			float sliderCenterX = sliderIcon.pRect.xPercent * ((200.0f - sliderBox.pRect.wPercent) / 100.0f) - ((100.0f - sliderBox.pRect.wPercent) / 2.0f) + sliderIcon.pRect.wPercent / 2.0f;
			PhotonType colorPoint 	= (PhotonType)Mathf.Clamp((int)(sliderCenterX * 6.0f / 100.0f) + 1, 1 , 6);
			
#region Detect Filter Color
			// Visuals change only when the band changes.
			if(_currentColor != colorPoint)
			{
				if(_incomingWhite)
				{
					_currentWaveform.transform.localPosition = Vector3.zero;
					_currentWaveform = colorLayers[(int)colorPoint - 1];
					_currentWaveform.transform.localPosition = new Vector3(0,1.0f,0);
				}

				_currentColorMarker = colorMarkers[(int)colorPoint - 1];
				outputWavelength.image = colorWavelengths[(int)colorPoint];

				if(!_incomingWhite)
				{
					Vector3 maskPos = mask.transform.localPosition;
					if(_incomingColor == colorPoint)
					{
						mask.transform.localPosition = new Vector3(maskPos.x, 0.5f, maskPos.z);
					}
					else
					{
						mask.transform.localPosition = new Vector3(maskPos.x, 1.5f, maskPos.z);
					}
				}
			}
			
			_currentColor = colorPoint;
#endregion
		}
		protected override void Update () {
			base.Update();
			_waveformTimer += Time.deltaTime * _waveformSpeed;
			
			if(_waveformTimer > 1.0f)
			{
				// Wrapping the offset keeps it between 0 and 1 so the texture loops; a
				// sharedMaterial edit reaches every renderer that uses that material.
				_waveformTimer--;
			}
			
			_currentWaveform.GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", new Vector2(_waveformTimer, 0));
			// Input.mousePosition has its origin at the bottom left and GUI rects at the top left,
			// so y is flipped for the hit test.
			Vector3 touchPoint = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (Input.GetMouseButtonDown(0))
            {
                if (frame.pRect.GetRect().Contains(touchPoint))
                {
                    _isSliding = true;
					BeamBot.Instance.CheckForFilterPanelOnReaction();
                }
            }

            if (_isSliding)
            {
                // Keeps the icon's centre under the pointer, measured as a percent of the frame
                // width from the frame's left edge.
                sliderIcon.pRect.xPercent = ((Input.mousePosition.x - frame.pRect.GetRect(panelContainer.pRect).x) / frame.pRect.GetRect(panelContainer.pRect).width * 100.0f) - sliderIcon.pRect.wPercent/2;
                DetectColor();
            }

			if(_isSliding && Input.GetMouseButtonUp(0))
			{
				AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.FilterSet(LightRay.PhotonTypeToString(_currentColor)));
				_isSliding = false;
			}
		}
		

		public delegate void LightFilterColorPickedCallback(PhotonType type);
		
		private LightFilterColorPickedCallback _filterColorPickedCallback = null;
		
		protected override void OnGUI()
		{
			base.OnGUI();
            // Marked dirty each frame because Update may have changed its xPercent.
            sliderIcon.pRect.isDirty = true;
            GUI.DrawTexture(frame.pRect.GetRect(panelContainer.pRect), frame.image, frame.scaleMode);
			GUI.Label(filterLabel.pRect.GetRect(panelContainer.pRect),filterLabel.label,filterLabel.style);

			// There are three display cases. No ray shows the input warning; white or matching
			// input shows both wavelengths; mismatched coloured input shows the input wavelength
			// with the output warning.
			if(!_incomingLight)
			{
				GUI.Label(inputWarning.pRect.GetRect(frame.pRect),inputWarning.label,inputWarning.style);
			}
			else if(_incomingWhite || _incomingColor == _currentColor)
			{
				GUI.DrawTexture(inputWavelength.pRect.GetRect(frame.pRect), inputWavelength.image, inputWavelength.scaleMode);
				GUI.DrawTexture(outputWavelength.pRect.GetRect(frame.pRect), outputWavelength.image, outputWavelength.scaleMode);
			}
			else if (_incomingLight)
			{
				GUI.DrawTexture(inputWavelength.pRect.GetRect(frame.pRect), inputWavelength.image, inputWavelength.scaleMode);
				GUI.Label(outputWarning.pRect.GetRect(frame.pRect),outputWarning.label,outputWarning.style);
			}

			GUI.Box(sliderBox.pRect.GetRect(frame.pRect),"",sliderBox.style);
            GUI.DrawTexture(sliderIcon.pRect.GetRect(frame.pRect),sliderIcon.image, sliderIcon.scaleMode);
			GUI.DrawTexture(colorMarker.pRect.GetRect(frame.pRect),_currentColorMarker, colorMarker.scaleMode);

			// Go does nothing until a callback is set; when pressed, it ends any drag before
			// reporting the colour.
			if(GUI.Button(goButton.pRect.GetRect(panelContainer.pRect),goButton.image,goButton.style))
			{
				if(_filterColorPickedCallback != null)
				{
					AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("FilterGo"));
					_isSliding = false;
					_filterColorPickedCallback(_currentColor);
				}
			}
		}

		public void SetLightFilterColorPickedCallback(LightFilterColorPickedCallback callback)
		{
			_filterColorPickedCallback = callback;
			// The lambda reads the callback and _currentColor at the moment of the outside click,
			// so it reports the colour chosen then.
			SetOutsidePanelClickCallback(() => _filterColorPickedCallback(_currentColor));
			enableOutsidePanelClickedCallback = true;
		}

        public bool IsTouchOnInteractableGUI(Vector3 position)
        {
            // While the panel's object is active, every touch counts as a hit, whatever its
            // position.
            if (gameObject.activeSelf)
            {
                return true;
            }
            return false;
        }
	}
}

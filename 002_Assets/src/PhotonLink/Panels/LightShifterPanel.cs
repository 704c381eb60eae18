/*
 * Shows and drives the light shifter's settings panel. SetShifter loads a shifter's input colour
 * and direction, Update lets the player drag a vertical toggle with the mouse or the first touch,
 * and OnGUI draws the frame, icons, colour bar and Go button with immediate-mode GUI. After every
 * toggle move the same three refreshers run in order (bar position, toggle art, output info), and
 * each reads the toggle's yPercent. On release a coroutine snaps the toggle to the top (Up) or the
 * bottom (Down). The Go button and outside-panel clicks pass the current _shiftDirection to the
 * callback given to SetLightShiftedCallback.
 */
using UnityEngine;
using System.Collections;

using StemFramework;
using StemFramework.Analytics;
using StemFramework.UI;

using PhotonLink.GridItems;
using PhotonLink.Data;

namespace PhotonLink.Panels
{
	public class LightShifterPanel : GUIPanel
	{
		// PUBLIC VARIABLES
		public delegate void OnLightShifted(LightShiftDirection shiftDirection);

		/// <summary>
		/// One wave object per colour slot. SetColorWaves raises element color-1 and lowers the
		/// rest; the left row shows the input and the right row the output.
		/// </summary>
		public GameObject[] leftColorWaves;
		public GameObject[] rightColorWaves;

		public GUIImage frame;

		public GUIItem shifterLabel;

		public GUIItem inputTitle;
		public GUIItem inputAlert;
		public GUIImage inputIcon;

		public GUIItem outputTitle;
		public GUIItem outputAlert;
		public GUIImage outputIcon;

		/// <summary>
		/// Indexed by PhotonType value. The last entry is also the icon shown when the shifter has
		/// no input ray.
		/// </summary>
		public Texture[] colorIcon;
		public Texture alertIcon;
		public Texture emptyIcon;

		public GUIItem shifterBox;
		public GUIImage shifterToggle;
		public GUIImage shifterArrows;

		/// <summary>
		/// Indexed by PhotonType value and by its neighbours at plus and minus one, so a non-White
		/// input reads entries on both sides of its own index.
		/// </summary>
		public Texture[] colorToggle;
		public Texture topArrow;
		public Texture bottomArrow;
		public Texture bothArrows;
		public Texture neitherArrow;

		public GUIImage gaugeIndicator;

		public GUIImage colorBarBox;
		public GUIImage colorBarImage;
		public GUIItem colorBarText;

		public GUIImage goButton;

		/// <summary>
		/// Direction the shifter had when SetShifter ran. Dragging the toggle changes
		/// _shiftDirection but not this.
		/// </summary>
		public LightShiftDirection StartDirection{ get; private set; }

		// PRIVATE VARIABLES
		private OnLightShifted _buttonCallback = null;

		/// <summary>
		/// True while the toggle is held. MoveShifterToggleToResting waits until it is cleared.
		/// </summary>
		private bool _isDragging = false;
		private const float _SHIFTER_DRAG_SPEED = 1f;
		/// <summary>
		/// Pointer position and toggle yPercent captured at the press. Drags are measured from
		/// these.
		/// </summary>
		private Vector3 _dragStart = Vector3.zero;
		private float _startYP = 0f;

		private LightShiftDirection _shiftDirection = LightShiftDirection.Up;
		private PhotonType _incomingLight = PhotonType.White;
		private bool _hasIncomingLight = true;
		private bool _showOutputAlert = false;
		private bool _showInputAlert = false;
		private bool _showColorBarAlert = false;

		private const float _waveformSpeed = 1f;
		/// <summary>
		/// Scroll phase of the wave textures, wrapped so it stays within (0, 1].
		/// </summary>
		private float _waveformTimer = 0f;

		// FUNCTIONS
		protected override void Awake()
		{
			base.Awake();
			// Set the gameobject's parent based on the type of level being displayed.
			GameObject gridFrame = GameManager.Instance.levelGrid.GetComponent<LevelGrid>().gridFrame;
			// Parents the panel under the grid frame's hook when the level grid has a frame,
			// otherwise under the main camera's slot. It then zeroes the local transform so the
			// panel sits exactly on that anchor.
			if(gridFrame != null){
				gameObject.transform.parent = gridFrame.transform.Find("FilterUIHook");
			} else {
				gameObject.transform.parent = Camera.main.gameObject.transform.Find("FilterUISlot");
			}
			
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localEulerAngles = Vector3.zero;
			gameObject.transform.localScale = new Vector3(1f,1f,1f);
		}

		protected override void Start()
		{
			base.Start();

			//manually scaling this GUI panel so that it's width is the same percentage no matter if the device is fixed or fluid
			//First, get the height of the panel as a Percent of the screen. Then take the same percentage of the screen height and divide it by the raw height of the panel's GUI frame. that will get the number added to the panel's width
			float baseHeight = panelContainer.pRect.hPercent/100;
			float guiScale = frame.pRect.hPercent/100;
			// Turns the frame's height into pixels, then sizes the width to keep the 608x468 frame
			// artwork's aspect ratio. Example: a 1024x768 screen with panel hPercent 50 and frame
			// hPercent 100 gives totalHeight 384 and factor about 0.82, so the width is about 499
			// px and wPercent about 48.7.
			float totalHeight = baseHeight * Screen.height * guiScale;
			float guiWidth = 608;
			float guiHeight = 468;

			float factor = totalHeight / guiHeight;
			float totalWidth = guiWidth * factor;

			float percentOfScreen = totalWidth / Screen.width;

			panelContainer.pRect.wPercent = percentOfScreen * 100;
		}

		private IEnumerator MoveShifterToggleToResting(int upDown)
		{
			// When started after the release handlers have cleared _isDragging, this skips
			// straight on; otherwise it waits one frame at a time.
			while(_isDragging) {
				yield return null;
			}

			// upDown 0 parks the toggle at the bottom of its track (Down); any other value parks
			// it at the top (Up).
			if(upDown == 0){
				shifterToggle.pRect.yPercent = 100 - shifterToggle.pRect.hPercent;
				_shiftDirection = LightShiftDirection.Down;
			} else {
				shifterToggle.pRect.yPercent = 0;
				_shiftDirection = LightShiftDirection.Up;
			}
			// The refreshers read the just-snapped yPercent, so the bar, arrows and output icon
			// match the final direction before it is logged.
			MatchColorBarToShifterToggle();
			SetToggleGUIColors();
			SetOutputInformation();
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ShifterSet(LightShifter.ShiftDirectionToString(_shiftDirection)));
		}

		private void MatchColorBarToShifterToggle()
		{
			// The bar offset is a percent of the colour-bar image's own width (see OnGUI), with
			// one slot for every PhotonType name but one. Example with eight names: the slot width
			// is 100/7, about 14.29, and for input 3 the offset is 50 - 14.29 x 3.5 = 0. The
			// toggle at the top then gives x 0, and at the bottom x 28.57, two slots over.
			float colorWidthPercent = 100f/(System.Enum.GetNames(typeof(PhotonType)).Length - 1);
			// Normalises the toggle position to 0 at the top through 100 at the bottom of its free
			// travel.
			float shifterYPercent = shifterToggle.pRect.yPercent / (100 - shifterToggle.pRect.hPercent) * 100;
			float offset = 50f - (colorWidthPercent * ((float)_incomingLight + 0.5f));
			float newBarX = offset + (shifterYPercent*colorWidthPercent * 2f) / 100f;
			colorBarImage.pRect.xPercent = newBarX;
		}

		private void SetToggleGUIColors()
		{
			// White input only swaps the toggle image; the arrows keep whatever SetShifter set.
			if(_incomingLight == PhotonType.White){
				shifterToggle.image = colorToggle[(int)_incomingLight];
			} else {
				// Inverted position: 100 at the top, 0 at the bottom. Above 60 picks the colour
				// above with the top arrow, 40 to 60 keeps the input colour with both arrows, and
				// 40 or less picks the colour below with the bottom arrow. For example, a toggle
				// 30% down gives 70, the upper band.
				float shifterDirStep = (1 - shifterToggle.pRect.yPercent / (100 - shifterToggle.pRect.hPercent)) * 100;
				if(shifterDirStep > 60f){
					shifterToggle.image = colorToggle[(int)_incomingLight + 1];
					shifterArrows.image = topArrow;
				}
				else if(shifterDirStep <= 60f && shifterDirStep > 40f) {
					shifterToggle.image = colorToggle[(int)_incomingLight];
					shifterArrows.image = bothArrows;
				} else {
					shifterToggle.image = colorToggle[(int)_incomingLight - 1];
					shifterArrows.image = bottomArrow;
				}
			}
		}

		private void SetOutputInformation()
		{
			//Check for white;
			if(!_hasIncomingLight)
			{
				// With no input, only the output alert is cleared; the icon and waves set by
				// SetShifter stay.
				_showOutputAlert = false;
			} else if(_incomingLight == PhotonType.White) {

				_showOutputAlert = false;
				outputIcon.image = emptyIcon;
				return;

			} else {
				//Get the output color
				if(1 - Mathf.RoundToInt(shifterToggle.pRect.yPercent / (100 - shifterToggle.pRect.hPercent)) == 0)
				{
					_shiftDirection = LightShiftDirection.Down;
					SetColorWaves(1, (int)_incomingLight - 1);
				}
				else {
					_shiftDirection = LightShiftDirection.Up;
					SetColorWaves(1, (int)_incomingLight + 1);
				}

				int outputColorInt = (int)_incomingLight;
				// The plus or minus one depends on whether the direction's integer value is 0.
				outputColorInt = outputColorInt + ((int)_shiftDirection== 0 ? 1 : -1);
				outputIcon.image = colorIcon[outputColorInt];

				// An output landing on the first or last colour icon raises the output alert.
				if(outputColorInt == 0 || outputColorInt == colorIcon.Length - 1){
					_showOutputAlert = true;
				} else {
					_showOutputAlert = false;
				}
			}
		}

		private void SetColorWaves(int leftRight, int color)
		{
			// leftRight -1 drives the input waves and 1 the output waves; other values change
			// nothing. color -1 raises every wave, 0 or a value beyond the array lowers every
			// wave, and 1 to Length raises only element color-1 (color 3 raises element 2).
			if(leftRight == -1)
			{
				if(color == -1){
					foreach(GameObject go in leftColorWaves){
						go.transform.localPosition = Vector3.up;
					}
				}
				else if(color == 0 || color > leftColorWaves.Length) {
					foreach(GameObject go in leftColorWaves){
						//out of grid
						go.transform.localPosition = Vector3.up*-1;
					}
				} else {
					for(int i = 0; i < leftColorWaves.Length; i++){
						if(color - 1 == i){
							leftColorWaves[i].transform.localPosition = Vector3.up;
						} else {
							leftColorWaves[i].transform.localPosition = Vector3.up*-1;
						}
					}
				}
			}

			else if(leftRight == 1)
			{
				if(color == -1){
					foreach(GameObject go in rightColorWaves){
						go.transform.localPosition = Vector3.up;
					}
				}
				else if(color == 0 || color > rightColorWaves.Length) {
					foreach(GameObject go in rightColorWaves){
						//out of grid
						go.transform.localPosition = Vector3.up*-1;
					}
				} else {
					for(int i = 0; i < rightColorWaves.Length; i++){
						if(color - 1 == i){
							rightColorWaves[i].transform.localPosition = Vector3.up;
						} else {
							rightColorWaves[i].transform.localPosition = Vector3.up*-1;
						}
					}
				}
			}
		}

		internal void SetShifter(LightShifter shifter)
		{	
			_incomingLight = shifter.GetInputColor();
			_shiftDirection = shifter.ShiftDirection;
			// No input ray gives the 'No input' state with both wave rows lowered. White input
			// gives 'Too many inputs', with every input wave raised and the output row lowered.
			// Any other colour shows its own icon and waves.
			if(shifter.GetInputLightRay() == null){
				
				_hasIncomingLight = false;
				shifterToggle.image = colorToggle[0];
				inputIcon.image = colorIcon[colorIcon.Length -1];

				outputIcon.image = colorIcon[colorIcon.Length -1];

				inputAlert.label = "No input";
				_showInputAlert = true;

				colorBarText.label = "Input filtered light";
				_showColorBarAlert = true;

				shifterArrows.image = neitherArrow;

				SetColorWaves(-1,0);
				SetColorWaves(1,0);

			} else if(_incomingLight == PhotonType.White) {

				inputIcon.image = alertIcon;
				shifterToggle.image = colorIcon[0];
				
				inputAlert.label = "Too many inputs";
				_showInputAlert = true;

				colorBarText.label = "Filter light before shifting";
				_showColorBarAlert = true;

				shifterArrows.image = neitherArrow;

				//set color waves
				SetColorWaves(-1, -1);
				SetColorWaves(1,0);

			} else {

				inputIcon.image = colorIcon[(int)_incomingLight];

				//Set input color waves
				SetColorWaves(-1, (int)_incomingLight);

				//Set output color waves
				SetColorWaves(1, (int)_incomingLight + 1 - (int)_shiftDirection);

			}

			//Set the switch/slider position
			if(_shiftDirection == LightShiftDirection.Down)
			{
				// The toggle must be placed before the three refreshers run, since each of them
				// reads its yPercent.
				shifterToggle.pRect.yPercent = 100 - shifterToggle.pRect.hPercent;
			} else {
				shifterToggle.pRect.yPercent = 0;
			}

			MatchColorBarToShifterToggle();
			SetToggleGUIColors();
			SetOutputInformation();
			// Taken from the shifter itself, so SetOutputInformation's rewrite of _shiftDirection
			// does not affect it.
			StartDirection = shifter.ShiftDirection;
		}

		protected override void Update()
		{
			base.Update();
			_waveformTimer += Time.deltaTime * _waveformSpeed;
			if(_waveformTimer > 1)
			{
				_waveformTimer -= 1;
			}

			// Changing a shared material scrolls the texture on every renderer using that
			// material, not only on element 0.
			leftColorWaves[0].GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", new Vector2(_waveformTimer, 0));
			rightColorWaves[0].GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", new Vector2(_waveformTimer, 0));

			Vector3 tp = Input.mousePosition;
			// Flips y from Input's bottom-left origin to GUI's top-left origin so it can be tested
			// against GUI rects.
			tp.y = Screen.height - tp.y;

			// Any active touch takes precedence; the mouse branches run only when no touch is
			// present.
			if(Input.touchCount > 0){
				Vector3 touchPos = Input.touches[0].position; 
			 	touchPos.y = Screen.height - Input.touches[0].position.y;
				
				if(Input.touches[0].phase == TouchPhase.Began && shifterToggle.pRect.GetRect().Contains(touchPos)){
					_isDragging = true;
					_dragStart = touchPos;
					_startYP = shifterToggle.pRect.yPercent;

					BeamBot.Instance.CheckForFilterPanelOnReaction();

				} else if(_isDragging && Input.touches[0].phase == TouchPhase.Moved) {
					
					// Pixel travel since the press, as a percentage of the toggle's own height, is
					// added to the start position and clamped to the track. Example: a toggle 80
					// px tall dragged 40 px down from yPercent 0 gives 50, then clamped to 100 -
					// hPercent.
					float dragPercent = (touchPos.y - _dragStart.y)/shifterToggle.pRect.GetRect().height * 100;
					dragPercent = Mathf.Clamp(_startYP + dragPercent, 0, 100 - shifterToggle.pRect.hPercent);
					shifterToggle.pRect.yPercent = dragPercent;

					MatchColorBarToShifterToggle();
					SetToggleGUIColors();
					SetOutputInformation();
					
				} else if(_isDragging && Input.touches[0].phase == TouchPhase.Ended) {

					_isDragging = false;

					// 1 when the toggle is in the upper half, 0 in the lower half. The coroutine
					// runs on GameManager and finishes at once because _isDragging is already
					// false.
					int upDown = 1 - Mathf.RoundToInt(shifterToggle.pRect.yPercent / (100 - shifterToggle.pRect.hPercent));
					GameManager.Instance.StartCoroutine(MoveShifterToggleToResting(upDown));
				}
			}

			else if(Input.GetMouseButtonDown(0) && shifterToggle.pRect.GetRect().Contains(tp)){
				_isDragging = true;
				_dragStart = tp;
				_startYP = shifterToggle.pRect.yPercent;

				BeamBot.Instance.CheckForFilterPanelOnReaction();
				
			} else if(_isDragging && Input.GetMouseButton(0)){
				float dragPercent = (tp.y - _dragStart.y)/shifterToggle.pRect.GetRect().height * 100;
				dragPercent = Mathf.Clamp(_startYP + dragPercent, 0, 100 - shifterToggle.pRect.hPercent);
				shifterToggle.pRect.yPercent = dragPercent;

				MatchColorBarToShifterToggle();
				SetToggleGUIColors();
				SetOutputInformation();

			} else if(_isDragging && Input.GetMouseButtonUp(0)){
				_isDragging = false;

				int upDown = 1 - Mathf.RoundToInt(shifterToggle.pRect.yPercent / (100 - shifterToggle.pRect.hPercent));
				GameManager.Instance.StartCoroutine(MoveShifterToggleToResting(upDown));
			}
		}

		protected override void OnGUI()
		{
			base.OnGUI();

			// Marked dirty on every GUI pass: the toggle's yPercent changes while dragging, and
			// the arrows are laid out inside the toggle's rect.
			shifterBox.pRect.isDirty = true;
			shifterToggle.pRect.isDirty = true;
			shifterArrows.pRect.isDirty = true;

			// Rects nest: the frame and title in the panel container, most items in the frame, the
			// toggle in the shifter box and the arrows in the toggle.
			GUI.DrawTexture(frame.pRect.GetRect(panelContainer.pRect), frame.image, frame.scaleMode);

			GUI.Label(shifterLabel.pRect.GetRect(panelContainer.pRect), shifterLabel.label, shifterLabel.style);

			GUI.Label(inputTitle.pRect.GetRect(frame.pRect), inputTitle.label, inputTitle.style);
			if(_showInputAlert)
			{
				if(inputAlert.fontStablizer.activateFontStabilizer)
				{
				   GUIStyle customStyle = inputAlert.fontStablizer.getCustomStyle(guiSkin, inputAlert.style);
				   GUI.Label(inputAlert.pRect.GetRect(frame.pRect), inputAlert.label, customStyle);
				}else GUI.Label(inputAlert.pRect.GetRect(frame.pRect), inputAlert.label, inputAlert.style);
			}
			GUI.DrawTexture(inputIcon.pRect.GetRect(frame.pRect), inputIcon.image, inputIcon.scaleMode);

			GUI.Label(outputTitle.pRect.GetRect(frame.pRect), outputTitle.label, outputTitle.style);
			if(_showOutputAlert)
			{
				GUI.Label(outputAlert.pRect.GetRect(frame.pRect), outputAlert.label, outputAlert.style);
			}
			GUI.DrawTexture(outputIcon.pRect.GetRect(frame.pRect), outputIcon.image, outputIcon.scaleMode);

			GUI.Box(shifterBox.pRect.GetRect(frame.pRect), "", shifterBox.style);
			GUI.DrawTexture(shifterToggle.pRect.GetRect(shifterBox.pRect), shifterToggle.image, shifterToggle.scaleMode);
			GUI.DrawTexture(shifterArrows.pRect.GetRect(shifterToggle.pRect), shifterArrows.image, shifterArrows.scaleMode);

			GUI.DrawTexture(colorBarBox.pRect.GetRect(frame.pRect), colorBarBox.image, colorBarBox.scaleMode);
			if(!_showColorBarAlert){
				// The group clips the bar to its box. x is recomputed in group-local pixels as
				// xPercent of the bar's own width (28.57 on a 700 px bar gives 200 px), and y is
				// pinned to the group top.
				GUI.BeginGroup(colorBarBox.pRect.GetRect());
				Rect pos = colorBarImage.pRect.GetRect(colorBarBox.pRect);
				pos.x = colorBarImage.pRect.xPercent * pos.width/100;
				pos.y = 0;
				GUI.DrawTexture(pos, colorBarImage.image, colorBarImage.scaleMode);
				GUI.EndGroup();
			} else {
				// In the alert states this text replaces the bar.
				GUI.Label(colorBarText.pRect.GetRect(colorBarBox.pRect), colorBarText.label, colorBarText.style);
			}
			GUI.DrawTexture(gaugeIndicator.pRect.GetRect(frame.pRect), gaugeIndicator.image, gaugeIndicator.scaleMode);

			if(GUI.Button(goButton.pRect.GetRect(panelContainer.pRect), goButton.image, goButton.style))
			{
				// Pressing Go does nothing until SetLightShiftedCallback has supplied a callback;
				// the analytics event is logged only when it fires.
				if(_buttonCallback != null)
				{	
					AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("ShifterGo"));
					_buttonCallback(_shiftDirection);
				}
			}
		}

		public void SetLightShiftedCallback(OnLightShifted callback)
		{
			_buttonCallback = callback;
			// Clicking outside the panel delivers the current direction just as the Go button
			// does.
			SetOutsidePanelClickCallback(() => {_buttonCallback(_shiftDirection);});
		}

		public bool IsTouchOnInteractableGUI(Vector3 position)
		{
			// Returns true whenever this GameObject is active; the position is not looked at.
			if(gameObject.activeSelf) return true;
			return false;
		}
	}
}

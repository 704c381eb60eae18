using UnityEngine;
using StemFramework.Utils;

namespace StemFramework.UI
{
	/// <summary>
	/// Pages through textures with previous and next buttons. A separate action button reports
	/// clicks to a registered callback.
	/// </summary>
	public class TutorialPanel : GUIPanelBase 
	{
		public Texture[] tutorialTextures = null;
		private int _tutorialIndex = 0;

		private OnButtonClickedCallback _buttonClickedCallback = null;

		/// <summary>
		/// The title.
		/// </summary>
		public string title;
		
		/// <summary>
		/// The button label.
		/// </summary>
		public string buttonLabel;

		/// <summary>
		/// The previous button label.
		/// </summary>
		public string previousButtonLabel;

		/// <summary>
		/// The next button label.
		/// </summary>
		public string nextButtonLabel;

		/// <summary>
		/// The rect of the title.
		/// </summary>
		public PercentRect titleRect;
		
		/// <summary>
		/// The button rect.
		/// </summary>
		public PercentRect buttonRect;

		/// <summary>
		/// The tutorial image rect.
		/// </summary>
		public PercentRect imageRect;

		/// <summary>
		/// The rect of the previous button.
		/// </summary>
		public PercentRect previousButtonRect;

		/// <summary>
		/// The rect of the next button.
		/// </summary>
		public PercentRect nextButtonRect;

		/// <summary>
		/// This is a unity function, all constructors should be done here.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
		}
		
		// Use this for initialization
		protected override void Start (){
			base.Start();			
		}
		
		// Update is called once per frame
		protected override void Update (){
			base.Update();
			
		}
		
		protected override void OnGUI() 
		{
			base.OnGUI();
			
			// Create a full screen rect for container
			PercentRect containerRect = new PercentRect (0.0f, 0.0f, 
			                                             (float) UnityEngine.Screen.width, (float) UnityEngine.Screen.height,
			                                             100f, 100f,
			                                             100f, 100f);
			
			// Draw a background over the entire screen
			GUI.Box(panelRect.GetRect(containerRect), "", "box");
			
			// Box in the center of the screen with a title, message, and button
			GUI.Label(titleRect.GetRect(panelRect), title, "box");
			
			// tutorialTextures must not be null. With an empty array no image or arrows are drawn,
			// but the action button still is.
			if(tutorialTextures.Length > 0)
			{
				// Disable buttons if only one texture!
				GUI.enabled = tutorialTextures.Length == 1 ? false : true;
				if(GUIUtils.SFXButton(previousButtonRect.GetRect(panelRect), previousButtonLabel, "button"))
				{
					// Wraps both ways. With 3 textures, previous from 0 goes to 2 and next from 2
					// goes to 0.
					_tutorialIndex = _tutorialIndex - 1 >= 0 ? _tutorialIndex - 1 : tutorialTextures.Length - 1;
				}
				if(GUIUtils.SFXButton(nextButtonRect.GetRect(panelRect), nextButtonLabel, "button"))
				{
					_tutorialIndex = _tutorialIndex + 1 != tutorialTextures.Length ? _tutorialIndex + 1 : 0;
				}
				GUI.enabled = true;
				GUI.Label(imageRect.GetRect(panelRect), tutorialTextures[_tutorialIndex]);
			}

			// The click only invokes the callback. The panel is not hidden or disposed here.
			if(GUIUtils.SFXButton(buttonRect.GetRect(panelRect), buttonLabel))
			{
				if(_buttonClickedCallback != null)
				{
					_buttonClickedCallback();
				}	
			}			
		}

		public void SetTutorialTextures (Texture[] textures)
		{
			tutorialTextures = textures;
			// Reset so a shorter array cannot leave the index out of range.
			_tutorialIndex = 0;
		}
		
		public void SetButtonClickedCallback(OnButtonClickedCallback callback)
		{
			_buttonClickedCallback = callback;
		}
		
		/// <summary>
		/// This is a unity function, all deconstrutors should be done here.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}

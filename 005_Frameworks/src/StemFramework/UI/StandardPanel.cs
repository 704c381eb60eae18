using UnityEngine;

namespace StemFramework.UI
{
	/// <summary>
	/// Basic text panel.
	/// </summary>
	class StandardPanel : GUIPanelBase 
	{
		private OnButtonClickedCallback _buttonClickedCallback = null;

		/// <summary>
		/// The title.
		/// </summary>
		public string title;

		/// <summary>
		/// The dialog text.
		/// </summary>
		public string dialog;

		/// <summary>
		/// The button label.
		/// </summary>
		public string buttonLabel;

		/// <summary>
		/// The rect of the title.
		/// </summary>
		public PercentRect titleRect;

		/// <summary>
		/// The rect of the dialog.
		/// </summary>
		public PercentRect dialogRect;

		/// <summary>
		/// The button rect.
		/// </summary>
		public PercentRect buttonRect;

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

		/// <summary>
		/// The container rect is rebuilt on every call, so the panel follows any change in screen
		/// size.
		/// </summary>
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
			// The title, dialog and button rects are resolved against panelRect, so their
			// percentages are of the panel, not of the screen.
			GUI.Label(dialogRect.GetRect(panelRect), dialog, "box");
			if(GUI.Button(buttonRect.GetRect(panelRect), buttonLabel))
			{
				// With no callback set, a click does nothing.
				if(_buttonClickedCallback != null)
				{
					_buttonClickedCallback();
				}	
			}		
		}

		/// <summary>
		/// This replaces any earlier callback, and passing null clears it.
		/// </summary>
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

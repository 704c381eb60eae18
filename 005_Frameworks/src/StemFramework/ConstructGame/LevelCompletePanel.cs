/*
 * End-of-level panel drawn with immediate-mode GUI: a box, title and dialog labels, and three
 * buttons. Each is placed by a percentage rectangle resolved inside the panel rectangle. Clicking
 * a button runs the callback registered through its setter; with no callback set the button does
 * nothing. The next-level button can be greyed out through disableNextLevelButton.
 */
using UnityEngine;
using StemFramework.UI;

namespace StemFramework.ConstructGame {
	public class LevelCompletePanel : StemFramework.UI.GUIPanelBase {

		public string title;
		public string dialog;
		public string levelMenuButtonLabel;
		public string replayButtonLabel;
		public string nextLevelButtonLabel;
		public PercentRect titleRect;
		public PercentRect dialogRect;
		public PercentRect levelMenuButtonRect;
		public PercentRect tweakEfficiencyButtonRect;
		public PercentRect nextLevelButtonRect;

		private bool _disableNextLevelButton = false;
		public bool disableNextLevelButton {
			get { return _disableNextLevelButton; }
			set { _disableNextLevelButton = value; }
		}
		
		protected override void Awake() {
			base.Awake();
		}
		
		protected override void Start() {
			base.Start();
		}
		
		protected override void Update() {
			base.Update();
		}
		
		protected override void OnGUI() {
			base.OnGUI();

			// Full-screen reference rectangle at 100 percent, so panelRect is resolved against the
			// current screen size every frame.
			PercentRect screenRect = new PercentRect( 0f, 0f, Screen.width, Screen.height, 100f, 100f, 100f, 100f );
			GUI.Box(panelRect.GetRect( screenRect ), "", "box" );
			GUI.Label(titleRect.GetRect( panelRect ), title, "box" );
			GUI.Label(dialogRect.GetRect( panelRect ), dialog, "box" );
			
			if( GUI.Button( levelMenuButtonRect.GetRect( panelRect ), levelMenuButtonLabel ) ) {
				if( _levelMenuButtonCallback != null ) {
					_levelMenuButtonCallback();
				}
			}

			// The replay button is placed by tweakEfficiencyButtonRect and labelled with
			// replayButtonLabel.
			if( GUI.Button( tweakEfficiencyButtonRect.GetRect( panelRect ), replayButtonLabel ) == true ) {
				if( _replayButtonCallback != null ) {
					_replayButtonCallback();
				}
			}

			// When disableNextLevelButton is true the button is still drawn but cannot be clicked.
			GUI.enabled = !disableNextLevelButton;
			if( GUI.Button( nextLevelButtonRect.GetRect( panelRect ), nextLevelButtonLabel ) == true ) {
				if( _nextLevelButtonCallback != null ) {
					_nextLevelButtonCallback();
				}
			}
		}

		/// <summary>
		/// Each setter replaces its callback rather than combining it; passing null turns that
		/// button into a no-op.
		/// </summary>
		private OnButtonClickedCallback _levelMenuButtonCallback = null;
		public void SetLevelMenuButtonCallback( OnButtonClickedCallback callback ) {
			_levelMenuButtonCallback = callback;
		}

		private OnButtonClickedCallback _replayButtonCallback = null;
		public void SetReplayButtonCallback( OnButtonClickedCallback callback ) {
			_replayButtonCallback = callback;
		}

		private OnButtonClickedCallback _nextLevelButtonCallback = null;
		public void SetNextLevelButtonCallback( OnButtonClickedCallback callback ) {
			_nextLevelButtonCallback = callback;
		}
		
		protected override void OnDestroy() {
			base.OnDestroy();
		}
	}
}

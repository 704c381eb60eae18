/*
 * Shows a level pack's name and a completion label. SetLevelPack must run before drawing: it
 * counts completed levels through ProgressManager, sets the progress bar width and fills in the
 * label template. OnGUI then draws both labels, greyed out while a modal panel is active.
 */
using UnityEngine;

using StemFramework;
using StemFramework.UI;

using PhotonLink.Data;

namespace PhotonLink.Panels
{
	class PackInformationPanel : GUIPanel
	{
		// PUBLIC VARIABLES
		public GUIItem packName;

		public GUIItem progressbarBackground;
		public GUIItem progressbarForeground;
		public GUIItem progressbarText;

		public bool isHidden{ get; set;}

		private int _percentFinished = 0;
		private string _progressBarText = null;
		private LevelPack _levelPack = null;

		public delegate void InputOverrideCallback(Vector3 position);

		// FUNCTIONS
		protected override void OnGUI()
		{
			base.OnGUI();
			// Controls are disabled while a modal panel is up, and guiEnabled alone is restored
			// after the labels.
			GUI.enabled = !PanelManager.Instance.modalPanelActive && guiEnabled;
			if(packName.fontStablizer.activateFontStabilizer)
			{
			    string customStyle = packName.fontStablizer.getCustomStyle(guiSkin, packName.style);
			    GUI.Label(packName.pRect.GetRect(panelContainer.pRect), _levelPack.name, customStyle);
			}else GUI.Label(packName.pRect.GetRect(panelContainer.pRect), _levelPack.name, packName.style);
			
			if(progressbarText.fontStablizer.activateFontStabilizer)
		    {
			    string customStyle = progressbarText.fontStablizer.getCustomStyle(guiSkin, progressbarText.style);
			    GUI.Label(progressbarText.pRect.GetRect(panelContainer.pRect), _progressBarText, customStyle);
			}else GUI.Label(progressbarText.pRect.GetRect(panelContainer.pRect), _progressBarText, progressbarText.style);

			GUI.enabled = guiEnabled;
		}

		public void SetLevelPack(LevelPack lp)
		{
			_levelPack = lp;
			float levelCount = 0f;
			float levelCompleteCount = 0f;
			foreach(LevelUIData lvl in lp.levels)
			{
				PhotonLinkLevelProgressData progressData = ProgressManager.Instance.progressData.GetProgressData(lvl.levelNumber);
				bool completed = progressData.goalSetCompleted;
				levelCount++;
				if(completed){
					levelCompleteCount++;
				}
			}
			
			// Example: 3 of 8 levels complete gives 37.5, which rounds to 38 and is used directly
			// as the bar's width percent.
			_percentFinished = Mathf.RoundToInt(levelCompleteCount/levelCount * 100f);
			progressbarForeground.pRect.wPercent = _percentFinished;
			// The inspector label is a template: "[complete]" and "[total]" become the counts, so
			// "[complete]/[total]" reads "3/8".
			_progressBarText = progressbarText.label;
			_progressBarText = _progressBarText.Replace("[complete]", levelCompleteCount.ToString());
			_progressBarText = _progressBarText.Replace("[total]", levelCount.ToString());
		}

		public bool IsTouchOnInteractableGUI(Vector3 position)
		{
			// The result depends only on the outside-click flag, not on the position.
			if(enableOutsidePanelClickedCallback) return true;
			return false;
		}
	}
}

/*
 * Shows the current level's position within its pack and the level's name as two labels. The
 * position is worked out once in Start from the pack data. The name is read from GameManager on
 * every OnGUI, with a font-stabilized style when an item asks for one.
 */
using UnityEngine;
using StemFramework;
using StemFramework.UI;
using PhotonLink.Data;

namespace PhotonLink.Panels
{
	public class LevelTitlePanel : GUIPanel
	{
		public GUIItem levelNumber;
		public GUIItem levelTitle;
        public bool guiEnable = true;
		
		protected override void Start () {
			base.Start();

            // Counts levels up to and including the one whose levelNumber equals
            // CurrentLevelIndex, which gives a 1-based position. For levels numbered 4, 7 and 9
            // with a current index of 7, the label is 2. If none matches, the count ends at the
            // pack's level count.
            int levelNum = 0;
            foreach (LevelUIData lud in GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].levels)
            {
                levelNum += 1;
                if (lud.levelNumber == GameManager.Instance.CurrentLevelIndex)
                {
                    break;
                }
            }
            levelNumber.label = levelNum + "";
        }
		
		protected override void OnGUI () {
			base.OnGUI();
			// guiEnable can only disable controls further and never re-enables them; GUI.enabled
			// is set back to true at the end, so later drawing is enabled.
			GUI.enabled = GUI.enabled && guiEnable;
            
            if (levelNumber.fontStablizer.activateFontStabilizer)
            {
                string myStyle = levelNumber.fontStablizer.getCustomStyle(guiSkin, levelNumber.style);
                GUI.Label(levelNumber.pRect.GetRect(panelContainer.pRect), levelNumber.label, myStyle);
            }
            else
            {
                GUI.Label(levelNumber.pRect.GetRect(panelContainer.pRect), levelNumber.label, levelNumber.style);
            }
            
            if (levelTitle.fontStablizer.activateFontStabilizer)
            {
                string myStyle = levelTitle.fontStablizer.getCustomStyle(guiSkin, levelTitle.style);
                GUI.Label(levelTitle.pRect.GetRect(panelContainer.pRect), GameManager.Instance.CurrentLevel.name, myStyle);
            }
            else
            {
                GUI.Label(levelTitle.pRect.GetRect(panelContainer.pRect), GameManager.Instance.CurrentLevel.name, levelTitle.style);
            }
			GUI.enabled = true;
		}

        public bool IsTouchOnInteractableGUI(Vector3 position)
        {
            if (enableOutsidePanelClickedCallback)
            {
                return true;
            }
            return false;
        }
	}
}

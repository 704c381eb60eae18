/*
 * A level-select panel with one button item and an unlock background image, whose fluid layout is
 * switched on and off together with the base panel's. Its touch test reports a hit when the
 * outside-click callback is enabled, or when the point lies inside either item's rect within the
 * panel container.
 */
using UnityEngine;
using StemFramework.UI;
using StemFramework;
using StemFramework.Analytics;
using PhotonLink.Data;

namespace PhotonLink.Panels
{
	public class LevelSelectStatePanel : GUIPanel
	{
		public GUIItem button = null;
		public GUIImage unlockWholeAppBackground = null;

		protected override void DisableFluidGUI() {
			base.DisableFluidGUI();
			button.pRect.isFluid						= false;
			unlockWholeAppBackground.pRect.isFluid		= false;
		}
		
		protected override void EnableFluidGUI() {
			base.EnableFluidGUI();
			button.pRect.isFluid						= true;
			unlockWholeAppBackground.pRect.isFluid		= true;
		}

        protected override void OnGUI()
        {
            base.OnGUI();
        }

        public bool IsTouchOnInteractableGUI(Vector3 position)
        {
            // When outside clicks are handled, this returns true before any rect test is run.
            if (enableOutsidePanelClickedCallback)
            {
                return true;
            }
            else if(button.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }
            else if (unlockWholeAppBackground.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }
            return false;
        }

        private bool GUIImageToSfxButton(GUIImage guiImage)
        {
            return GUIUtils.SFXButton(guiImage.pRect.GetRect(panelContainer.pRect), guiImage.image, guiImage.style);
        }
	}
}

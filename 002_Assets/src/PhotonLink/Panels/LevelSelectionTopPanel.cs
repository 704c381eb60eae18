/*
 * Draws a single title label inside the panel container on every OnGUI pass, and toggles the
 * label's fluid layout along with the base panel's. SetTitle only replaces the stored text, which
 * appears on the next redraw.
 */
using UnityEngine;
using StemFramework;
using StemFramework.UI;
using StemFramework.Analytics;
using PhotonLink.Data;

namespace PhotonLink.Panels
{
	internal class LevelSelectionTopPanel : GUIPanel
	{
		public GUIItem titleLabel = null;
		
		protected override void DisableFluidGUI() {
			base.DisableFluidGUI();
			titleLabel.pRect.isFluid = false;
			
		}
		
		protected override void EnableFluidGUI() {
			base.EnableFluidGUI();
			titleLabel.pRect.isFluid = true;
		}

        protected override void Update()
        {
            base.Update();
        }

        protected override void OnGUI()
        {
            base.OnGUI();
            GUI.Label(titleLabel.pRect.GetRect(panelContainer.pRect), titleLabel.label, titleLabel.style);
        }

        public void SetTitle(string title)
        {
            titleLabel.label = title;
        }
	}
}

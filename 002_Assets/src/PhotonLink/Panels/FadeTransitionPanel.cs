/*
 * Draws one image over its rect in the panel every frame, and SwapColors picks which of two
 * assigned textures, black or white, that image is.
 */
using UnityEngine;
using PhotonLink.Data;
using StemFramework.Analytics;
using StemFramework.UI;

namespace PhotonLink.Panels
{
    public class FadeTransitionPanel : GUIPanel
    {
        public Texture blackTexture;
        public Texture whiteTexture;

        public GUIImage screen;

        /// <summary>
        /// Any FadeColors value other than black or white falls through the switch and leaves
        /// screen.image as it was.
        /// </summary>
        public void SwapColors(FadeColors color)
        {
            switch (color)
            {
                case FadeColors.black:
                    screen.image = blackTexture;
                    break;
                case FadeColors.white:
                    screen.image = whiteTexture;
                    break;
            }
        }

        #region MonoBehaviour Functions

        protected override void DisableFluidGUI()
        {
            base.DisableFluidGUI();
            screen.pRect.isFluid = false;
        }

        protected override void EnableFluidGUI()
        {
            base.EnableFluidGUI();
            screen.pRect.isFluid = true;
        }
        #endregion

        #region GUI

        /// <summary>
        /// Draws only the current texture, scaled by screen.scaleMode; the panel handles no input
        /// of its own.
        /// </summary>
        protected override void OnGUI()
        {
            base.OnGUI();

            GUI.DrawTexture(screen.pRect.GetRect(panelContainer.pRect), screen.image, screen.scaleMode);
        }

        #endregion
    }
}

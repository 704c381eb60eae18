/*
 * Panel with a single back button. The on-screen button and the device back press both go through
 * OnBackCalled, which runs the back callback if one is set. On enable the global back handler is
 * cleared and this panel's own is installed half a second later.
 */
using UnityEngine;
using System.Collections;
using StemFramework.UI;

namespace PhotonLink.Panels {
    class LevelSelectionLeftPanel : GUIPanel
    {
        public GUIImage backButton;

        #region MonoBehaviour Functions

        protected override void DisableFluidGUI()
        {
            base.DisableFluidGUI();

            backButton.pRect.isFluid = false;
        }

        protected override void EnableFluidGUI()
        {
            base.EnableFluidGUI();

            backButton.pRect.isFluid = true;
        }

        /// <summary>
        /// Does no more than the base Update.
        /// </summary>
        protected override void Update()
        {
            base.Update();
        }

        protected override void OnEnable() {
            StartCoroutine(WaitSomeTime());
        }

        IEnumerator WaitSomeTime()
        {
            BackPress.instance.mOnBackPress = null;
            // For half a second after enabling, a device back press does nothing, so the press
            // that opened this panel cannot also close it.
            yield return new WaitForSeconds(0.5f);
            BackPress.instance.mOnBackPress = OnBackPress;
        }

        #endregion

        #region GUI

        protected override void OnGUI()
        {
            base.OnGUI();

            if (GUI.Button(backButton.pRect.GetRect(panelContainer.pRect), backButton.image, backButton.style))
            {
                OnBackCalled();
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// With no callback set, both the on-screen button and the device back press do nothing.
        /// </summary>
        void OnBackCalled()
        {
            if (_backCallback != null)
            {
                _backCallback();
            }
        }

        void OnBackPress()
        {
            OnBackCalled();
        }
        #endregion

        #region Custom Functions

        public void SetBackCallback(OnButtonClickedCallback callback)
        {
            _backCallback = callback;
        }

        /// <summary>
        /// While outside-panel clicks are enabled every position counts as interactable; otherwise
        /// only a hit on the back button rect does.
        /// </summary>
        public bool IsTouchOnInteractableGUI(Vector3 position)
        {
            if (enableOutsidePanelClickedCallback)
            {
                return true;
            }
            else if (backButton.pRect.GetRect(panelContainer.pRect).Contains(position)) 
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Private Variables
        OnButtonClickedCallback _backCallback = null;
        #endregion
    }
}

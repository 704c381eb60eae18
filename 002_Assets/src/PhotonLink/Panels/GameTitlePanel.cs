/*
 * Title screen panel whose OnGUI draws only the start button, hidden while the shared exit panel
 * is active. The device back press toggles that exit panel, and its handler is installed half a
 * second after the panel is enabled. Update swings an offset back and forth between plus and minus
 * the endpoint value. IsTouchOnInteractableGUI hit-tests several element rects so callers can tell
 * whether a touch landed on them.
 */
using UnityEngine;
using System.Collections;
using PhotonLink.Data;
using StemFramework.Analytics;
using StemFramework.Sound;
using StemFramework.UI;

namespace PhotonLink.Panels {
    class GameTitlePanel: GUIPanel
    {
        public GUIItem startButton;                 // GUI item for the play button
        public GUIItem achievementsListButton;      // GUI item for the achievements list button

        public GUIItem versionLabel;                // GUI item for the version label

        public GUIImage unlockWholeAppText;               // GUI image for the unlock whole app text
        public GUIImage unlockWholeAppBackground;         // GUI image for the unlock whole app background

        public GUIImage allAccessPassButton;              // GUI image for the all access pass button
        public GUIImage allAccessPassText;                // GUI image for the all access pass text
        public GUIImage allAccessPassSwordIcon;           // GUI image for the all access pass sword icon

        public GUIImage logoutButton;                     // GUI image for the logout button

        /// <summary>
        /// Current offset, moved toward the endpoint below each frame.
        /// </summary>
        float allAccessPassSwordIconPositionOffset = 0f;
        /// <summary>
        /// Target of the movement; Update flips its sign each time the offset reaches it, giving a
        /// swing between 3 and -3.
        /// </summary>
        float allAccessPassSwordIconPositionEndPoints = 3f;
        #region MonoBehaviour Functions

        /// <summary>
        /// Only these five elements change layout mode; the all-access-pass images and the unlock
        /// text keep whatever mode they already have.
        /// </summary>
        protected override void DisableFluidGUI()
        {
            base.DisableFluidGUI();

            startButton.pRect.isFluid = false;
            achievementsListButton.pRect.isFluid = false;

            versionLabel.pRect.isFluid = false;
            logoutButton.pRect.isFluid = false;
            unlockWholeAppBackground.pRect.isFluid = false;
        }

        protected override void EnableFluidGUI()
        {
            base.EnableFluidGUI();

            startButton.pRect.isFluid = true;
            achievementsListButton.pRect.isFluid = true;

            versionLabel.pRect.isFluid = true;
            logoutButton.pRect.isFluid = true;
            unlockWholeAppBackground.pRect.isFluid = true;
        }

        protected override void Update()
        {
            base.Update();

            // Moves at 7 units per second. At 60 fps each step is about 0.117, so 0 to 3 takes
            // about 0.43 s and each full 6-unit swing about 0.86 s.
            allAccessPassSwordIconPositionOffset = Mathf.MoveTowards(
                allAccessPassSwordIconPositionOffset,
                allAccessPassSwordIconPositionEndPoints,
                Time.deltaTime * 7f);

            // Exact equality holds because MoveTowards returns the target itself once it is within
            // one step.
            if (allAccessPassSwordIconPositionOffset == allAccessPassSwordIconPositionEndPoints) {
                allAccessPassSwordIconPositionEndPoints = -allAccessPassSwordIconPositionEndPoints;
            }
        }

        protected override void OnEnable() {
            // Clears the back handler, then installs this panel's own half a second later, so an
            // early back press does nothing.
            StartCoroutine(WaitSomeTime());
        }

        IEnumerator WaitSomeTime()
        {
            BackPress.instance.mOnBackPress = null;
            yield return new WaitForSeconds(0.5f);
            BackPress.instance.mOnBackPress = OnBackPress;
        }

        #endregion

        #region GUI

        protected override void OnGUI()
        {
            base.OnGUI();

            // While the exit prompt is shown, the start button is not drawn, so it cannot be
            // clicked behind the prompt.
            if (!BackPress.instance.exitPanel.activeSelf){
                if (GUI.Button(startButton.pRect.GetRect(panelContainer.pRect), startButton.label, startButton.style))
                {
                    if (_startCallback != null)
                    {
                        _startCallback();
                    }
                }
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Each back press flips the exit panel's visibility: the first one shows the prompt, the
        /// next one hides it again.
        /// </summary>
        void OnBackPress()
        {
            GameObject exitPanel = BackPress.instance.exitPanel;
            if (exitPanel != null){
                exitPanel.SetActive(!exitPanel.activeSelf);
            }
        }

        /// <summary>
        /// Draws the image as a button through GUIUtils.SFXButton, inside the panel container rect,
        /// and returns that call's result.
        /// </summary>
        bool GUIImageToSfxButton(GUIImage guiImage)
        {
            return GUIUtils.SFXButton(guiImage.pRect.GetRect(panelContainer.pRect), guiImage.image, guiImage.style);
        }

        #endregion

        #region Custom Functions
        public void SetStartCallback(OnButtonClickedCallback callback)
        {
            _startCallback = callback;
        }

        /// <summary>
        /// The outside-click flag is checked first, so while it is set every position counts as
        /// interactable; after that the tests run in order and the first hit returns true.
        /// </summary>
        public bool IsTouchOnInteractableGUI(Vector3 position)
        {
            if (enableOutsidePanelClickedCallback)
            {
                return true;
            }
            else if (startButton.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }
            else if (achievementsListButton.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }
            else if (logoutButton.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }
            else if (unlockWholeAppBackground.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }
            else if (allAccessPassButton.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Private Variables
        OnButtonClickedCallback _startCallback = null;

        #endregion
    }
}

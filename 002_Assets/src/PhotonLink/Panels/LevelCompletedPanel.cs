/*
 * Prompt shown when a level is finished, with replay and done buttons. Analytics brackets the
 * panel's life: a start event when it wakes and an end event carrying _result when it is
 * destroyed. _result records the last button pressed: "replay", "nextLevel", or empty if none. The
 * title can be drawn with a style built by its font stabilizer.
 */
using UnityEngine;
using PhotonLink.Data;
using StemFramework.Analytics;
using StemFramework.UI;

namespace PhotonLink.Panels
{
    class LevelCompletedPanel: GUIPanel
    {
        public GUIItem title;              // GUI item for the panel title

        public GUIItem replayButton;       // GUI item for the replay button
        public GUIItem doneButton;         // GUI item for the done button

        #region Monobehaviour Functions

        /// <summary>
        /// Logs the start event once for each panel instance; it pairs with the end event in
        /// OnDestroy.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.LevelCompleteStart());
        }

        protected override void DisableFluidGUI()
        {
            base.DisableFluidGUI();

            title.pRect.isFluid = false;

            replayButton.pRect.isFluid = false;
            doneButton.pRect.isFluid = false;
        }

        protected override void EnableFluidGUI()
        {
            base.EnableFluidGUI();

            title.pRect.isFluid = true;

            replayButton.pRect.isFluid = true;
            doneButton.pRect.isFluid = true;
        }

        #endregion

        #region GUI

        protected override void OnGUI()
        {
            base.OnGUI();

            // When the stabilizer is active, a custom style is built from guiSkin and title.style
            // on every OnGUI call instead of using title.style directly.
            if (title.fontStablizer.activateFontStabilizer)
            {
                GUIStyle style = title.fontStablizer.getCustomStyle(guiSkin, title.style);
                GUI.Label(title.pRect.GetRect(panelContainer.pRect), title.label, style);
            }
            else
            {
                GUI.Label(title.pRect.GetRect(panelContainer.pRect), title.label, title.style);
            }

            if (GUI.Button(replayButton.pRect.GetRect(panelContainer.pRect), replayButton.label, replayButton.style))
            {
                if (_replayCallback != null)
                {
                    // The result is set before the callback runs, so the value OnDestroy reports
                    // is already in place whatever the callback does.
                    _result = "replay";
                    _replayCallback();
                }
            }

            if (GUI.Button(doneButton.pRect.GetRect(panelContainer.pRect), doneButton.label, doneButton.style))
            {
                if (_doneCallback != null)
                {
                    // Only this button logs a button-press event; replay records its result but
                    // logs nothing here.
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("NextLevel"));
                    _result = "nextLevel";
                    _doneCallback();
                    // Printed after the callback, so the pack, level and screen shown are
                    // GameManager's values after the callback has run.
                    Debug.LogFormat("Current Level: {0} - {1}\n{2}", GameManager.Instance.CurrentPackIndex, GameManager.Instance.CurrentLevelIndex, GameManager.Instance.CurrentScreen);
                }
            }
        }

        #endregion

        #region Custom Functions

        public void SetReplayCallback(OnButtonClickedCallback callback)
        {
            _replayCallback = callback;
        }

        public void SetDoneCallback(OnButtonClickedCallback callback)
        {
            _doneCallback = callback;
        }

        /// <summary>
        /// While outside-panel clicks are enabled every position counts as interactable; otherwise
        /// only the replay and done rects count.
        /// </summary>
        public bool IsTouchOnInteractableGUI(Vector3 position)
        {
            if (enableOutsidePanelClickedCallback)
            {
                return true;
            }
            else if (replayButton.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }
            else if (doneButton.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }

            return false;
        }

        protected override void OnDestroy()
        {
            // Logged before the base teardown. If replay and then done were pressed, the end event
            // reports "nextLevel", because the last press wins.
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.LevelCompleteEnd(_result));
            base.OnDestroy();
        }

        #endregion

        #region Private Variables

        OnButtonClickedCallback _replayCallback = null;
        OnButtonClickedCallback _doneCallback = null;
        /// <summary>
        /// Stays empty if the panel is destroyed without either button being pressed.
        /// </summary>
        string _result = "";

        #endregion
    }
}

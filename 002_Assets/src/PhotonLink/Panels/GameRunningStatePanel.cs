/*
 * In-level overlay with a level-select button and a reset button. On enable it clears the global
 * back-press handler and installs its own one second later, so a back press right after the panel
 * appears does nothing. On disable it removes that handler only if it is still the registered one.
 * The on-screen level-select button and the device back press both go through OnBackCalled, which
 * logs, plays the click sound and runs the level-select callback.
 */
using System.Collections;
using UnityEngine;
using PhotonLink.Data;
using StemFramework.Analytics;
using StemFramework.Sound;
using StemFramework.UI;

namespace PhotonLink.Panels
{
    public class GameRunningStatePanel: GUIPanel
    {
        public GUIItem levelSelectButton;
        public GUIItem resetLevelButton;
        public bool guiEnable;

        protected override void Start()
        {

            base.Start();
        }

        /// <summary>
        /// The one-second gap also keeps a back press that led to this panel from immediately
        /// leaving it again.
        /// </summary>
        protected override void OnEnable() {
            StartCoroutine(WaitSomeTime());
        }

        protected override void OnDisable() {
            // Delegate equality compares target and method, so the new delegate made from
            // OnBackPress matches the one stored by WaitSomeTime, while a handler some other panel
            // installed meanwhile is left in place.
            if(BackPress.instance.mOnBackPress == OnBackPress){
                BackPress.instance.mOnBackPress = null;
            }
        }

        IEnumerator WaitSomeTime()
        {
            BackPress.instance.mOnBackPress = null;
            yield return new WaitForSeconds(1f);
            BackPress.instance.mOnBackPress = OnBackPress;
        }

        #region GUI

        protected override void OnGUI()
        {
            base.OnGUI();
            // ANDing with the current value lets an outer disabled state win; with guiEnable false
            // both buttons draw greyed out and ignore clicks.
            GUI.enabled = GUI.enabled && guiEnable;

            if (GUI.Button(levelSelectButton.pRect.GetRect(panelContainer.pRect), levelSelectButton.label, levelSelectButton.style))
            {
                // The button checks the callback before calling OnBackCalled, so a press with no
                // level-select callback does not log or play a sound.
                if (_levelSelectCallback != null)
                {
                    OnBackCalled();
                }
            }
            
            if (GUI.Button(resetLevelButton.pRect.GetRect(panelContainer.pRect), resetLevelButton.label, resetLevelButton.style))
            {
                if (_resetLevelCallback != null)
                {
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("ResetLevel"));
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.clickSFX, 1f);
                    _resetLevelCallback();
                }
            }
            // Resets to true rather than to the value on entry, so drawing that comes after this
            // panel is always enabled.
            GUI.enabled = true;
        }

        void OnBackCalled()
        {
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("ExitLevel"));
            SoundManager.Instance.PlaySFX(GameAudio.Instance.clickSFX, 1f);
            _levelSelectCallback();
        }

        /// <summary>
        /// The device back press runs the same logging, sound and level-select callback as the
        /// on-screen button.
        /// </summary>
        void OnBackPress()
        {
            OnBackCalled();
        }

        #endregion

        #region Custom Functions

        public void SetLevelSelectCallback(OnButtonClickedCallback callback)
        {
            _levelSelectCallback = callback;
        }

        public void SetResetLevelCallback(OnButtonClickedCallback callback)
        {
            _resetLevelCallback = callback;
        }

        /// <summary>
        /// Returns true for every position while outside-panel clicks are enabled, since then every
        /// touch counts as handled by the panel; otherwise it hit-tests the two button rects. The
        /// position is compared directly with GUI rects, so it must be in the same coordinate
        /// space.
        /// </summary>
        public bool IsTouchOnInteractableGUI(Vector3 position)
        {
            if (enableOutsidePanelClickedCallback)
            {
                return true;
            }
            else if (levelSelectButton.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }
            else if (resetLevelButton.pRect.GetRect(panelContainer.pRect).Contains(position))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Private Variables

        OnButtonClickedCallback _levelSelectCallback = null;
        OnButtonClickedCallback _resetLevelCallback = null;

        #endregion
    }
}

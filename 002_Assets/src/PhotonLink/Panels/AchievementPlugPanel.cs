/*
 * Shows a prompt whose content depends on the PP state that Awake reads from GameManager:
 * installed and played, installed but unplayed, or not installed. OnGUI redraws the matching
 * description and action button every frame, over a shared icon, title and advisor image. Callers
 * wire behaviour through the Set methods. A press logs an analytics event, runs the stored
 * callback, then runs and clears the one-shot release-interrupt callback. _isResolving blocks
 * repeat install, back, cancel and outside-click handling until ResetPlugResolver clears it.
 */
using UnityEngine;
using PhotonLink.Data;
using StemFramework.Analytics;
using StemFramework.UI;

namespace PhotonLink.Panels
{
    public class AchievementPlugPanel : GUIPanel
    {
        public GUIItem title;               // GUI item for the panel title

        public GUIItem plugDesc;            // GUI item for the panel plug description
        public GUIItem unplayedDesc;        // GUI item for the panel unplayed description
        public GUIItem installDesc;         // GUI item for the panel install description

        public GUIImage icon;               // GUI image for the plug/unplayed icon
        public GUIImage advisorIcon;        // GUI image for the panel advisor icon

        public GUIItem goToPPButton;        // GUI item for the plug or try button
        public GUIItem installPPButton;     // GUI item for the install button

        public GUIImage backButton;         // GUI image for the back button
        public GUIItem cancelButton;        // GUI item for the cancel button
        #region MonoBehaviour Functions

        /// <summary>
        /// Switches each positioned element to fixed layout after the base panel does; an element
        /// added to the panel needs a line here and in EnableFluidGUI, or it keeps whatever mode it
        /// already had.
        /// </summary>
        protected override void DisableFluidGUI()
        {
            base.DisableFluidGUI();

            title.pRect.isFluid = false;

            plugDesc.pRect.isFluid = false;
            unplayedDesc.pRect.isFluid = false;
            installDesc.pRect.isFluid = false;

            icon.pRect.isFluid = false;
            advisorIcon.pRect.isFluid = false;

            goToPPButton.pRect.isFluid = false;
            installPPButton.pRect.isFluid = false;

            backButton.pRect.isFluid = false;
            cancelButton.pRect.isFluid = false;
        }

        protected override void EnableFluidGUI()
        {
            base.EnableFluidGUI();

            title.pRect.isFluid = true;

            plugDesc.pRect.isFluid = true;
            unplayedDesc.pRect.isFluid = true;
            installDesc.pRect.isFluid = true;

            icon.pRect.isFluid = true;
            advisorIcon.pRect.isFluid = true;

            goToPPButton.pRect.isFluid = true;
            installPPButton.pRect.isFluid = true;

            backButton.pRect.isFluid = true;
            cancelButton.pRect.isFluid = true;
        }

        /// <summary>
        /// The state is read once, when the panel wakes. The install check comes first, so a
        /// missing install wins over unplayed status; later changes in GameManager do not change
        /// this panel's layout.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (!GameManager.Instance.IsPPInstalled()) {
                _plugType = PlugType.PPInstall;
            } else if (GameManager.Instance.IsPPUnplayed()) {
                _plugType = PlugType.PPUnplayed;
            } else {
                _plugType = PlugType.PPPlug;
            }
        }
        /// <summary>
        /// This is the only place _isResolving is reset, so after a back, cancel, install or
        /// outside-click resolution, every further press of those is ignored until a caller invokes
        /// this.
        /// </summary>
        public void ResetPlugResolver()
        {
            _isResolving = false;
        }
        #endregion

        #region GUI

        /// <summary>
        /// IMGUI draws in call order, so the icon, title and advisor image go first and the buttons
        /// drawn later sit on top of them.
        /// </summary>
        protected override void OnGUI()
        {
            base.OnGUI();

            GUI.DrawTexture(icon.pRect.GetRect(panelContainer.pRect), icon.image, icon.scaleMode);
            GUI.Label(title.pRect.GetRect(panelContainer.pRect), title.label, title.style);

            GUI.Box(advisorIcon.pRect.GetRect(panelContainer.pRect), advisorIcon.image, advisorIcon.style);

            // PPPlug and PPUnplayed share the go button and differ only in the description shown;
            // PPInstall gets its own description and install button, and no cancel button further
            // down.
            if (_plugType != PlugType.PPInstall)
            {
                if (_plugType == PlugType.PPPlug)
                {
                    GUI.Label(plugDesc.pRect.GetRect(panelContainer.pRect), plugDesc.label, plugDesc.style);
                }
                else
                {
                    // _plugType == PlugType.PPUnplayed
                    GUI.Label(unplayedDesc.pRect.GetRect(panelContainer.pRect), unplayedDesc.label, unplayedDesc.style);
                }

                if (GUI.Button(goToPPButton.pRect.GetRect(panelContainer.pRect), goToPPButton.label, goToPPButton.style))
                {
                    // With no callback set, a press does nothing at all, not even the analytics
                    // event.
                    if (_onGoToPPButton != null)
                    {
                        // This path neither checks nor sets _isResolving, so every press logs and
                        // invokes again.
                        AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("GoToPlanetPlanners"));
                        _onGoToPPButton();

                        // The release-interrupt callback is one-shot: it is nulled after running,
                        // so a later press in the same panel lifetime does not run it again.
                        if (_onReleaseInterruptCallback != null)
                        {
                            _onReleaseInterruptCallback();
                            _onReleaseInterruptCallback = null;
                        }
                    }
                }
            }
            else
            {
                GUI.Label(installDesc.pRect.GetRect(panelContainer.pRect), installDesc.label, installDesc.style);

                if (GUI.Button(installPPButton.pRect.GetRect(panelContainer.pRect), installPPButton.label, installPPButton.style))
                {
                    // The flag is set before the callback runs, so a second press in a later frame
                    // is ignored even if the callback does not close the panel.
                    if (_onInstallPPButton != null && !_isResolving)
                    {
                        _isResolving = true;
                        AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("CloseAchievementPlug"));
                        _onInstallPPButton();

                        if (_onReleaseInterruptCallback != null)
                        {
                            _onReleaseInterruptCallback();
                            _onReleaseInterruptCallback = null;
                        }
                    }
                }
            }

            // The back button is drawn in all three plug states.
            if (GUI.Button(backButton.pRect.GetRect(panelContainer.pRect), backButton.image, backButton.style))
            {
                if (_onBackButton != null && !_isResolving)
                {
                    _isResolving = true;
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("CloseAchievementPlug"));
                    _onBackButton();

                    if (_onReleaseInterruptCallback != null)
                    {
                        _onReleaseInterruptCallback();
                        _onReleaseInterruptCallback = null;
                    }
                }
            }

            // Cancel appears only when PP is installed, and it runs _onBackButton behind the same
            // guard and event name as the back button, so a caller cannot tell the two apart.
            if (_plugType != PlugType.PPInstall)
            {
                if (GUI.Button(cancelButton.pRect.GetRect(panelContainer.pRect), cancelButton.label, cancelButton.style))
                {
                    if (_onBackButton != null && !_isResolving)
                    {
                        _isResolving = true;
                        AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("CloseAchievementPlug"));
                        _onBackButton();

                        if (_onReleaseInterruptCallback != null)
                        {
                            _onReleaseInterruptCallback();
                            _onReleaseInterruptCallback = null;
                        }
                    }
                }
            }
        }

        #endregion

        #region Custom Functions
        public void SetOnGoToPPButton(OnButtonClickedCallback callback)
        {
            _onGoToPPButton = callback;
        }

        public void SetInstallPPButton(OnButtonClickedCallback callback)
        {
            _onInstallPPButton = callback;
        }

        /// <summary>
        /// Also registers the raw callback as the outside-panel click handler, which skips
        /// _isResolving and the release callback. Whichever of this and
        /// SetOnReleaseInterruptCallback runs last decides what an outside click does.
        /// </summary>
        public void SetOnBackButton(OnButtonClickedCallback callback)
        {
            _onBackButton = callback;

            SetOutsidePanelClickCallback(callback);
        }

        /// <summary>
        /// Replaces the outside-click handler with a guarded one that runs the release callback and
        /// then the back callback. The lambda reads both fields when the click happens, not when it
        /// is registered, so a later SetOnBackButton changes what it invokes, and a second
        /// SetOnBackButton replaces the lambda itself.
        /// </summary>
        public void SetOnReleaseInterruptCallback(OnButtonClickedCallback callback)
        {
            _onReleaseInterruptCallback = callback;

            SetOutsidePanelClickCallback(() => {
                if (!_isResolving)
                {
                    _isResolving = true;
                    _onReleaseInterruptCallback();
                    _onReleaseInterruptCallback = null;
                    _onBackButton();
                }
            });
        }

        /// <summary>
        /// Maps the chosen state to a string for callers. For example, installed but never played
        /// gives PPUnplayed, which returns "try"; the default branch also returns "try".
        /// </summary>
        public string GetPlugType()
        {
            switch (_plugType)
            {
                case (PlugType.PPInstall):
                    return "install";
                case (PlugType.PPPlug):
                    return "return";
                case (PlugType.PPUnplayed):
                    return "try";
                default:
                    return "try";
            }
        }

        /// <summary>
        /// PPPlug is declared first, so it is the value _plugType holds before Awake assigns it.
        /// </summary>
        enum PlugType { PPPlug, PPInstall, PPUnplayed };
        #endregion

        #region Private Variables

        PlugType _plugType;
        OnButtonClickedCallback _onGoToPPButton = null;
        OnButtonClickedCallback _onInstallPPButton = null;
        OnButtonClickedCallback _onBackButton = null;
        OnButtonClickedCallback _onReleaseInterruptCallback = null;
        /// <summary>
        /// A single guard shared by the install, back, cancel and outside-click paths; once one of
        /// them resolves, the others are ignored too.
        /// </summary>
        bool _isResolving = false;

        #endregion
    }
}

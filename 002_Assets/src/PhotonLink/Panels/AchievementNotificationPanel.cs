/*
 * Shows a toast for one achievement and hides itself once its in-transition finishes.
 * SetAchievementData fills in the title and description and plays the achievement sound. When the
 * out-transition completes, the panel logs an analytics event and takes the next achievement from
 * AchievementManager's display queue. That callback reads _achievement, so SetAchievementData must
 * run before the toast finishes hiding.
 */
using UnityEngine;
using StemFramework.UI;
using StemFramework.Analytics;
using StemFramework.Sound;
using PhotonLink.Data;

namespace PhotonLink.Panels
{
    public class AchievementNotificationPanel : GUIPanel
    {
        // Public members
        public GUIItem title;
        public GUIItem decription;
        public GUIImage icon;
        private Achievement _achievement = null;

        protected override void DisableFluidGUI()
        {
            base.DisableFluidGUI();
            title.pRect.isFluid = false;
            decription.pRect.isFluid = false;
            icon.pRect.isFluid = false;
        }

        protected override void EnableFluidGUI()
        {
            base.EnableFluidGUI();
            title.pRect.isFluid = true;
            decription.pRect.isFluid = true;
            icon.pRect.isFluid = true;
        }

        public void SetAchievementData(Achievement achievement)
        {
            _achievement = achievement;
            title.label = achievement.data.title;
            decription.label = achievement.data.description;
            SoundManager.Instance.PlaySFX(GameAudio.Instance.achievement, 1.0f);
        }

        protected override void Awake()
        {
            base.Awake();

            // This callback only fires when the base Show starts the in-transition coroutine,
            // which needs inTransitionType to be set to something other than none.
            SetInTransitionCompleteCallback(delegate()
                {
                    Hide();
                }
            );

            SetOutTransitionCompleteCallback(delegate()
                {
                    AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementToastEnd(_achievement.data.id, _achievement.data.title));
                    AchievementManager.Instance.TakeAchievementFromDisplayQueue();
                }
            );
        }

        protected override void OnGUI()
        {
            base.OnGUI();
            
            // Forcing GUI.enabled draws the toast at full strength even when guiEnabled is false.
            // The old value is restored afterwards for later GUI code.
            bool guiTemp = GUI.enabled;
            GUI.enabled = true;
            GUI.DrawTexture(icon.pRect.GetRect(panelContainer.pRect), icon.image, icon.scaleMode);
            GUI.Label(title.pRect.GetRect(panelContainer.pRect), title.label, title.style);
            GUI.Label(decription.pRect.GetRect(panelContainer.pRect), decription.label, decription.style);
            GUI.enabled = guiTemp;
        }
    }
}

/*
 * Holds UI prefabs, materials, camera settings and animation curves in one ScriptableObject asset,
 * loaded on first access through Instance and cached after that. GetPanelAnimationCurve turns a
 * PanelAnimationType value into the matching curve in the panel animation library. GetScaleProfile
 * returns the scale profile chosen by scaleProfileIndex.
 */
using PhotonLink.Panels;
using UnityEngine;

namespace PhotonLink.Data 
{
    internal class GameUI : ScriptableObject {
        /// <summary>
        /// Cached asset. It stays null until the first successful load.
        /// </summary>
        private static GameUI _instance = null;

        public Vector2[] scaleProfiles;

        /// <summary>
        /// Indexes scaleProfiles. It must be between 0 and scaleProfiles.Length - 1, or
        /// GetScaleProfile throws an IndexOutOfRangeException.
        /// </summary>
        public int scaleProfileIndex;
        public Vector2 scalePivot;

        public PanelAnimationLibrary panelAnimationLibrary;
        public GameObject gameTitlePanel;
        public GameObject levelModifierUI;
        public GameObject packCluster;
        public GameObject[] packStar;
        public GameObject levelPlanet;
        public GameObject levelMarker;
        public Material powerFullCharge;
        public Material powerNoCharge;
        public Material powerLocked;

        public GameObject achievementTestPanel;        
        public GameObject achievementNotificationPanel;
        public GameObject fadeTransitionPanel;
        public GameObject levelSelectStatePanel;
        public GameObject packSelectionPanel;
        public GameObject packInfoPanel;
        public GameObject levelSelectionPanel;
        public GameObject levelConfigSwitchPanel;
        public GameObject levelTitlePanel;
        public GameObject gameRunningStatePanel;
        public GameObject lightFilterPanel;
        public GameObject lightShifterPanel;
        public GameObject levelCompletePanel;
        public GameObject endPackParticleCelebration;
        public CameraSettingsData packSelectCameraSettings;
        public CameraSettingsData levelSelectCameraSettings;
        public GameObject hintButton;
        public GameObject achievementPlugPanel;
        public GameObject achievementListPanel;
        public AchievementOptions achievementOptions;

        public static GameUI Instance {
            get {
                if (_instance == null) {
                    // If the asset is missing or of another type, the result is null and the cache
                    // stays empty, so the next read tries the load again.
                    _instance = Resources.Load("Data/GameUI") as GameUI;
                }

                return _instance;
            }
        }

        /// <summary>
        /// Each listed enum value returns the library field with the same name. Any value not
        /// listed returns null, so callers must handle a null curve. The library reference must be
        /// assigned, or every listed case throws a NullReferenceException.
        /// </summary>
        public AnimationCurve GetPanelAnimationCurve(PanelAnimationType type)
        {
            switch (type)
            {
                case PanelAnimationType.linear:
                    return panelAnimationLibrary.linear;
                case PanelAnimationType.easeIn:
                    return panelAnimationLibrary.easeIn;
                case PanelAnimationType.easeOut:
                    return panelAnimationLibrary.easeOut;
                case PanelAnimationType.easeInOut:
                    return panelAnimationLibrary.easeInOut;
                case PanelAnimationType.custom1:
                    return panelAnimationLibrary.custom1;
                case PanelAnimationType.custom2:
                    return panelAnimationLibrary.custom2;
                case PanelAnimationType.custom3:
                    return panelAnimationLibrary.custom3;
                case PanelAnimationType.custom4:
                    return panelAnimationLibrary.custom4;
                case PanelAnimationType.custom5:
                    return panelAnimationLibrary.custom5;
                case PanelAnimationType.custom6:
                    return panelAnimationLibrary.custom6;
                case PanelAnimationType.custom7:
                    return panelAnimationLibrary.custom7;
                case PanelAnimationType.custom8:
                    return panelAnimationLibrary.custom8;
                case PanelAnimationType.custom9:
                    return panelAnimationLibrary.custom9;
                case PanelAnimationType.custom10:
                    return panelAnimationLibrary.custom10;
                case PanelAnimationType.endPackZ:
                    return panelAnimationLibrary.endPackZ;
                case PanelAnimationType.endPackY:
                    return panelAnimationLibrary.endPackY;
                case PanelAnimationType.endPackX:
                    return panelAnimationLibrary.endPackX;
                case PanelAnimationType.beambotHint:
                    return panelAnimationLibrary.beambotHint;

            }
            return null;
        }

        public Vector2 GetScaleProfile()
        {
            // Example: with three profiles and an index of 1, this returns the second profile.
            return scaleProfiles[scaleProfileIndex];
        }
    }    
}

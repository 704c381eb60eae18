/*
 * Coordinates a level-selection screen built from two separately instantiated prefabs: a left
 * panel and a pack information panel. InstantiateLevelSelectionPanels creates both. Show reuses
 * whichever exists and creates any that is missing, while Hide and Dispose act only on those that
 * exist. The back-button callback is cached here, so a left panel created after
 * SetBackButtonCallback still receives it. Dispose tears down both children, drops the callback
 * and destroys this object.
 */
using PhotonLink.Data;
using StemFramework;
using StemFramework.UI;
using UnityEngine;

namespace PhotonLink.Panels
{
    internal class LevelSelectionPanel : MonoBehaviour
    {
        public GameObject leftPanel;
        public GameObject packInfoPanel;

        private GUIPanel.OnButtonClickedCallback _backButtonCallback = null;

        private LevelSelectionLeftPanel _leftPanel;
        private PackInformationPanel _packInfoPanel;

        /// <summary>
        /// Creates both child panels without checking for existing ones; Show is the path that
        /// reuses them.
        /// </summary>
        public void InstantiateLevelSelectionPanels(LevelPack lp)
        {
            InstantiateLeftPanel();
            InstantiatePackInfoPanel(lp);
        }

        private void InstantiateLeftPanel()
        {
            GameObject go = Instantiate(leftPanel);
            _leftPanel = go.GetComponent<LevelSelectionLeftPanel>();

            // Applies a callback that was set before this panel existed.
            if(_backButtonCallback != null)
            {
                _leftPanel.SetBackCallback(_backButtonCallback);
            }
        }

        private void InstantiatePackInfoPanel(LevelPack lp)
        {
            GameObject go = Instantiate(packInfoPanel);
            _packInfoPanel = go.GetComponent<PackInformationPanel>();
            _packInfoPanel.SetLevelPack(lp);
        }

        public void Hide()
        {
            if(_leftPanel != null)
            {
                _leftPanel.Hide(false);
            }

            if (_packInfoPanel != null)
            {
                _packInfoPanel.Hide(false);
            }
        }

        public void Show(LevelPack lp)
        {
            if(_leftPanel != null)
            {
                _leftPanel.Show();
            }
            else
            {
                InstantiateLeftPanel();
            }

            if (_packInfoPanel != null)
            {
                // The existing pack panel is pointed at the new pack before it is shown, so it
                // displays lp and not the pack shown last time.
                _packInfoPanel.SetLevelPack(lp);
                _packInfoPanel.Show();
            }
            else
            {
                InstantiatePackInfoPanel(lp);
            }
        }

        public void SetBackButtonCallback(GUIPanel.OnButtonClickedCallback callback)
        {
            _backButtonCallback = callback;

            // An existing left panel is updated at once; otherwise the cached value is applied
            // when InstantiateLeftPanel runs.
            if (_leftPanel != null)
            {
                _leftPanel.SetBackCallback(callback);
            }
        }

        public void Dispose()
        {
            if (_leftPanel != null)
            {
                _leftPanel.Dispose();
            }

            if (_packInfoPanel != null)
            {
                _packInfoPanel.Dispose();
            }
            
            _backButtonCallback = null;

            Destroy(this.gameObject);
        }

        public bool IsTouchOnInteractableGUI(Vector3 position)
        {
            // Both child panels are dereferenced here, so both must already have been created.
            if (_leftPanel.IsTouchOnInteractableGUI(position))
            {
                return true;
            }
            else if(_packInfoPanel.IsTouchOnInteractableGUI(position))
            {
                return true;
            }

            return false;
        }
    }
}

/*
 * On entry, replaces any previous grid with a new one, then loads the selected level file, or
 * builds a default grid when none is chosen. It then centres the camera and immediately requests
 * the running state.
 */
using UnityEngine;

namespace PhotonLinkLevelEditor.States
{
    class EditorLoadState : PhotonLinkLevelEditorState
    {
        #region State Functions
        public override void OnEnter()
        {
            base.OnEnter();

            if (LevelEditorManager.Instance.levelGrid != null)
            {
                LevelEditorManager.Instance.levelGrid.Destroy();
            }

            LevelEditorManager.Instance.levelGrid = new LevelGrid();

            if (LevelEditorManager.Instance.currentLevelData != null)
            {
                LevelEditorManager.Instance.levelGrid.LoadLevelData();
            }
            else
            {
                LevelEditorManager.Instance.levelGrid.CreateLevelData();
            }

            LevelEditorManager.Instance.levelGrid.CenterCameraOnGrid();

            LevelEditorManager.Instance.RequestRunningState();
        }
        #endregion
    }
}

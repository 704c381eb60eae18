/*
 * Lists the level files for selection. Each entry into the state collects the .txt files in the
 * levels folder and loads each one as a TextAsset through Resources. The GUI offers New Level plus
 * an Edit button per level. Both buttons hand off to the load state, with currentLevelData left
 * null for a new level or set to the chosen asset.
 */
using System.IO;

using UnityEngine;

namespace PhotonLinkLevelEditor.States
{
    class EditorStartState : PhotonLinkLevelEditorState
    {
        #region Members
        Vector2 _scrollPosition = Vector2.zero;

        TextAsset[] _levelData = null;
        #endregion

        #region State Functions
        public override void OnEnter()
        {
            base.OnEnter();
            
            // Cleared on entry so New Level starts from a default grid rather than the last edited
            // level.
            LevelEditorManager.Instance.currentLevelData = null;

            if (_levelData != null)
            {
                for (int i = 0; i < _levelData.Length; i++)
                {
                    _levelData[i] = null;
                }

                System.Array.Clear(_levelData, 0, _levelData.Length);

                _levelData = null;
            }

            // LEVEL_DATA_PATH is relative, so it resolves against the process's current directory,
            // which has to be the project root.
            var info = new DirectoryInfo(LevelEditorManager.LEVEL_DATA_PATH);

            var fileInfos = info.GetFiles("*.txt");

            _levelData = new TextAsset[fileInfos.Length];

            for (int i = 0; i < fileInfos.Length; i++)
            {
                var level = Path.GetFileNameWithoutExtension(fileInfos[i].Name);

                // Resources paths omit the Resources folder and the extension. A file not yet
                // imported loads as null, and the GUI lists it as a level that cannot be edited
                // yet.
                _levelData[i] = Resources.Load("Data/Levels/" + level) as TextAsset;
            }
        }

        public override void OnGUIUpdate()
        {
            base.OnGUIUpdate();

            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();

            GUILayout.Label("Level Select");

            if (GUILayout.Button("New Level"))
            {
                LevelEditorManager.Instance.RequestLoadState();
            }

            GUILayout.EndHorizontal();

            _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);

            foreach (var textAsset in _levelData)
            {
                if (textAsset == null)
                {
                    GUILayout.BeginHorizontal();

                    GUILayout.Label("New Level (Refresh AssetDatabase to edit)");

                    GUILayout.EndHorizontal();

                    continue;
                }

                GUILayout.BeginHorizontal();

                GUILayout.Label(textAsset.name);

                if (GUILayout.Button("Edit"))
                {
                    Debug.Log("edit " + textAsset.name);
                    
                    LevelEditorManager.Instance.currentLevelData = textAsset;

                    LevelEditorManager.Instance.RequestLoadState();
                }

                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();

            GUILayout.EndVertical();
        }
        #endregion
    }
}

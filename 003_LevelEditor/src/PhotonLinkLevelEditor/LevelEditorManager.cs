/*
 * Drives the editor through a three-state machine: start (level list), then load (build the grid),
 * then running (edit). Awake builds the machine and publishes the static Instance. The states use
 * Instance to reach the shared currentLevelData and levelGrid. Start routes active-touch input to
 * the current state, and Update and OnGUI forward each frame to the machine. States move on by
 * calling the Request methods rather than touching the machine themselves.
 */
using UnityEngine;

using StemFramework.IO;
using StemFramework.States;
using PhotonLinkLevelEditor.States;

using SchellGames.Framework;
using SchellGames.Framework.DebugConsole;

namespace PhotonLinkLevelEditor
{
    public class LevelEditorManager : MonoBehaviour
    {
        public const string LEVEL_DATA_PATH = "Assets/Resources/Data/Levels";

        public Camera cam;

        #region Manager Instance
        /// <summary>
        /// Assigned first in Awake, so it is already set when anything created afterwards reaches
        /// for it.
        /// </summary>
        public static LevelEditorManager Instance { get; private set; }
        #endregion

        #region Members
        /// <summary>
        /// The level chosen in the start state, or null for a new level; the load state uses this
        /// to choose between loading and creating.
        /// </summary>
        TextAsset _currentLevelData;

        LevelGrid _activeLevel;
        #endregion

        #region Getters/Setters
        public TextAsset currentLevelData { get { return _currentLevelData; } set { _currentLevelData = value; } }

        public LevelGrid levelGrid { get { return _activeLevel; } set { _activeLevel = value; } }
        #endregion

        #region States
        FSM _fsm = null;

        EditorStartState _editorStartState = null;

        EditorLoadState _editorLoadState = null;

        EditorRunningState _editorRunningState = null;
        #endregion

        void Awake()
        {
            Instance = this;

            _fsm = new FSM();

            _editorStartState = new EditorStartState();

            _editorLoadState = new EditorLoadState();

            _editorRunningState = new EditorRunningState();

            _fsm.AddState(_editorStartState);
            _fsm.AddState(_editorLoadState);
            _fsm.AddState(_editorRunningState);

            // The registered transitions form a single loop: start to load, load to running,
            // running back to start.
            _fsm.AddTransition(_editorStartState, _editorLoadState);
            _fsm.AddTransition(_editorLoadState, _editorRunningState);
            _fsm.AddTransition(_editorRunningState, _editorStartState);

            _fsm.SetInitialState(_editorStartState);
        }

        void Start()
        {
            InputController.Instance.MultiTouchEnabled = false;

            InputController.Instance.SetTouchBeganHandler(OnTouchBeganHandler);
            InputController.Instance.SetTouchActiveHandler(OnTouchActiveHandler);
            InputController.Instance.SetTouchEndHandler(OnTouchEndHandler);
        }

        void Update()
        {
            _fsm.Update();
        }

        void OnGUI()
        {
            ConsoleVisual.ProcessInput();
            _fsm.OnGUIUpdate();
        }

        void OnTouchBeganHandler(Vector3 position)
        {

        }

        void OnTouchEndHandler(Vector3 position)
        {

        }

        /// <summary>
        /// The cast assumes the current state derives from PhotonLinkLevelEditorState, which holds
        /// for all three states added in Awake.
        /// </summary>
        void OnTouchActiveHandler(Vector3 position)
        {
            ((PhotonLinkLevelEditorState)_fsm.CurrentState).OnTouchActiveHandler(position);
        }

        public void RequestStartState()
        {
            _fsm.RequestState(_editorStartState);
        }

        public void RequestLoadState()
        {
            _fsm.RequestState(_editorLoadState);
        }

        public void RequestRunningState()
        {
            _fsm.RequestState(_editorRunningState);
        }
    }
}

/*
 * Base for the editor states. Every IState callback and touch handler has an empty virtual body,
 * so each state overrides only what it needs. LevelEditorManager can then forward touch input to
 * whichever state is current.
 */
using UnityEngine;

using StemFramework.States;

namespace PhotonLinkLevelEditor.States
{
    abstract class PhotonLinkLevelEditorState : IState
    {
        #region State Functions
        public virtual void OnEnter()
        {

        }

        public virtual void Update()
        {

        }

        public virtual void OnGUIUpdate()
        {

        }

        public virtual void OnExit()
        {

        }
        #endregion

        #region Input Events
        public virtual void OnTouchBeganHandler(Vector3 position)
        {

        }

        public virtual void OnTouchEndHandler(Vector3 position)
        {

        }

        public virtual void OnTouchActiveHandler(Vector3 position)
        {

        }
        #endregion
    }
}

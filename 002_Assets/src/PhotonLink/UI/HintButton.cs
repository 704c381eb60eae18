/*
 * Makes a world-space hint button tappable. Each frame it watches for a mouse release or a
 * single-finger touch end, raycasts from the main camera, and calls the callback set by
 * SetHintCallback when the ray hits this object.
 */
using UnityEngine;
using System;
using SchellGames.Framework.Utility;
using PhotonLink.BeamBotStates;

namespace PhotonLink.UI
{
    public class HintButton : MonoBehaviour
    {
        #region Constants
        private const float HINT_TOUCH_DRAG_THRESHOLD = 0.05f;
        #endregion

        #region Instance Variables
        private BeamBotHintPromptState.HintRevealCallback _onHintClickCallback = null;
        #endregion

        #region Public Variables
        public Animation hintAnimation;
        public string idleAnimationName;
        #endregion

        #region MonoBehavior Methods
        #region Start
        protected void Start()
        {
            // Queued, so the idle loop starts once any animation already playing has finished.
            hintAnimation.PlayQueued(idleAnimationName);
        }
        #endregion

        #region Layout
        protected void Update()
        {
            // A mouse release takes precedence. Touch ends are checked only in frames without one,
            // and only when exactly one touch is active.
            if(Input.GetMouseButtonUp(0))
            {
                CheckForHintTouch(Input.mousePosition);
            }
            else if(Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended)
            {
                CheckForHintTouch(Input.touches[0].position);
            }
        }
        #endregion
        #endregion

        #region Private Methods
        private void CheckForHintTouch(Vector3 position)
        {
            // Rays reach 1000 units. The callback runs once for each hit whose transform is this
            // object, and nothing happens while no callback is set.
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(position), 1000);

            // Handle All Raycast Hits
            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.gameObject.Equals(gameObject))
                {
                    if (_onHintClickCallback != null)
                    {
                        _onHintClickCallback();
                    }
                }
            }
        }
        #endregion

        #region Public Methods
        public void SetHintCallback(BeamBotHintPromptState.HintRevealCallback callback)
        {
            _onHintClickCallback = callback;
        }
        #endregion
    }
}

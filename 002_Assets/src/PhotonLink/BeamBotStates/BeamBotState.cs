/*
 * Base for the bot's states: each hook is empty, every reaction is accepted, and the default exit
 * sequence waits one frame before calling the transition request. The _inPreExitTransition flag is
 * set when an exit sequence starts and cleared on entry, which lets subclasses such as the
 * abandoned state ignore repeated triggers.
 */
using System.Collections;
using StemFramework.States;
using UnityEngine;

namespace PhotonLink.BeamBotStates
{
    public class BeamBotState : IState
    {
        public delegate void OnExitInitiated();

        protected bool      _inPreExitTransition = false;
        
        #region Engine Methods
        #region Unity Methods
        public virtual void OnEnter()
	    {
            // Cleared on each entry because the state objects are reused across visits.
            _inPreExitTransition = false;
	    }

	    public virtual void Update()
	    {

	    }
        
        public virtual void OnGUIUpdate()
        {

        }
	    #endregion

        public virtual bool HasPriorityOverReaction(BotReactions botReaction)
        {
            return true;
        }
        
        /// <summary>
        /// Run anything before transitioning to new state.
        /// </summary>
        public virtual IEnumerator PreExitSequence(OnExitInitiated transitionRequest)
        {   
            _inPreExitTransition = true;
            // The default waits a single frame and does not check the flag, so two calls queue two
            // requests.
            yield return null;
            if (transitionRequest != null)
            {
                transitionRequest();
            }
        }
        
        /// <summary>
        /// Run when exiting this state into another.
        /// </summary>
        public virtual void OnExit()
        {
            
        }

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

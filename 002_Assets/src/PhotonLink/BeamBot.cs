/*
 * Runs the bot's behavior as a finite state machine built in Awake. It holds one object per state
 * class in fields and registers which state may follow which. The component stores itself in a
 * static instance, and the state classes reach the shared animation, faces, audio channel, hint
 * counters and coroutine host through it. Outside code reports events through the Check methods.
 * Each of these asks the current state whether it yields to that reaction, then starts that
 * state's PreExitSequence as a coroutine, which ends by calling one of the Request methods. Every
 * frame and every touch is forwarded to the current state.
 */
using System;
using UnityEngine;
using StemFramework.States;
using PhotonLink.Data;
using PhotonLink.BeamBotStates;
using SchellGames.Framework;
using StemFramework.Sound;

namespace PhotonLink
{
    public class BeamBot : MonoBehaviour
    {
        #region Inspector / Unity Variables
        public GameObject   beamBot;
        public GameObject   tutorialHook;
        public GameObject   mirrorHook;
        public GameObject   hintHook;
        public Animation    beamBotAnimation;
        public ParticleSystem[] particleSystems;
        public string       idleAnimation;
        public string       greetingAnimation;
        public string       fallingAsleepAnimation;
        public string       sleepingAnimation;
        public string       wakeUpAnimation;
        public string       tapAnimation;
        public string[]     excitedAnimations;
        public string       celebratingAnimation;
        public string       levelSelectAnimation;
        public string       beaconActivateAnimation;
        public GameObject[] beamBotFaces;
        public string       excitedFace;
        public string       idleFace;
        public string       sleepingFace;
        public string[]     modifierPanelAnimations;
        public string[]     levelSelectAnimations;
        public string       introAnimation;
        public string       introHoverAnimation;
        public string       hintAnimation;
        public Vector3      titleScreenPosition;
        public float        timeToAbandon;
        public int          dedicatedAudioChannel;
        /// <summary>
        /// Multipliers applied to the bot's local Y scale in AdjustBeamBotParticleOutput. Start
        /// speed gets ten times the scale and start size one and a half times, so a smaller bot
        /// emits slower, smaller particles.
        /// </summary>
        private const float _PS_SL_MAX_FACTOR = 10f;
        private const float _PS_SS_MAX_FACTOR = 1.5f;
        #endregion

        /// <summary>
        /// Per-hint delays indexed by HintIndex. The abandoned state compares HintTimer, which
        /// grows by Time.deltaTime, against hintTimings[HintIndex], so the values are seconds.
        /// </summary>
        public float[]      hintTimings;
        
        private FSM _fsm = null;
        private BeamBotNullState _nullState = null;
        private BeamBotTitleState _titleState = null;
        private BeamBotLevelSelectState _levelSelectState = null;
        private BeamBotIdleState _idleState = null;
        private BeamBotGreetingState _greetingState = null;
        private BeamBotTapState _tapState = null;
        private BeamBotColorSetState _colorSetState = null;
        private BeamBotCelebrationState _celebrationState = null;
        private BeamBotExcitedState _excitedState = null;
        private BeamBotAbandonedState _abandonedState = null;
        private BeamBotHintPromptState _hintPromptState = null;
        private BeamBotHintRevealState _hintRevealState = null;
        /// <summary>
        /// Each Awake overwrites this, so the last bot to awaken is the one every BeamBot.Instance
        /// call reaches.
        /// </summary>
        private static BeamBot _instance;
        public static BeamBot Instance { get { return _instance; } private set { _instance = value; } }
        private bool _useHints = false;
        private float _hintTimer;
        private bool _hintActive = false;
        private int _hintIndex = 0;
        public bool UseHints { get { return _useHints; } set { _useHints = value; } }
        public float HintTimer { get { return _hintTimer; } set { _hintTimer = value; } }
        public bool HintActive { get { return _hintActive; } set { _hintActive = value; } }
        /// <summary>
        /// Setting an index at or past the current level's hint count turns hints off. With three
        /// hints, setting 3 clears UseHints, while setting 0 through 2 leaves UseHints as it was.
        /// </summary>
        public int HintIndex { get { return _hintIndex; } 
            set 
            { 
                _hintIndex = value; 
                
                if (_hintIndex >= GameManager.Instance.CurrentLevel.hintData.Length)
                { 
                    UseHints = false;
                }
            }
        }

        #region Engine Methods
        #region Unity Methods
		void Awake()
		{
            // The state classes hold no reference to this component and reach it only through
            // Instance, so it must be set before any state runs.
            Instance = this;            
            
            // Each state is created once and reused. Its fields, such as the celebration state's
            // postCelebration and each state's _inPreExitTransition flag, persist between visits
            // until OnEnter or the setup methods reset them.
            _fsm = new FSM();
            _nullState = new BeamBotNullState();
            _titleState = new BeamBotTitleState();
            _levelSelectState = new BeamBotLevelSelectState();
            _idleState = new BeamBotIdleState();
            _greetingState = new BeamBotGreetingState();
            _tapState = new BeamBotTapState();
            _colorSetState = new BeamBotColorSetState();
            _celebrationState = new BeamBotCelebrationState();
            _excitedState = new BeamBotExcitedState();
            _abandonedState = new BeamBotAbandonedState();
            _hintPromptState = new BeamBotHintPromptState();
            _hintRevealState = new BeamBotHintRevealState();

			_fsm.AddState(_nullState);
            _fsm.AddState(_titleState);
            _fsm.AddState(_levelSelectState);
            _fsm.AddState(_idleState);
            _fsm.AddState(_greetingState);
            _fsm.AddState(_tapState);
            _fsm.AddState(_colorSetState);
            _fsm.AddState(_celebrationState);
            _fsm.AddState(_excitedState);
            _fsm.AddState(_abandonedState);
            _fsm.AddState(_hintPromptState);
            _fsm.AddState(_hintRevealState);

            // Title and level select are linked only to each other and to null. Greeting leads
            // only to idle, celebration or null, and the celebration state leads back only to idle
            // or null.
            _fsm.AddTransition(_nullState, _greetingState);
            _fsm.AddTransition(_nullState, _levelSelectState);
            _fsm.AddTransition(_nullState, _titleState);
            // Null is paired with itself. Idle has no self pair, and RequestIdleState skips the
            // request when idle is already current.
            _fsm.AddTransition(_nullState, _nullState);
            _fsm.AddTransition(_titleState, _levelSelectState);
            _fsm.AddTransition(_levelSelectState, _titleState);
            _fsm.AddTransition(_greetingState, _idleState);
            _fsm.AddTransition(_idleState, _tapState);
            _fsm.AddTransition(_idleState, _colorSetState);
            _fsm.AddTransition(_idleState, _excitedState);
            _fsm.AddTransition(_idleState, _abandonedState);
            _fsm.AddTransition(_idleState, _hintPromptState);
            _fsm.AddTransition(_idleState, _hintRevealState);
            _fsm.AddTransition(_tapState, _idleState);
            _fsm.AddTransition(_tapState, _hintRevealState);
            _fsm.AddTransition(_colorSetState, _idleState);
            _fsm.AddTransition(_colorSetState, _excitedState);
            _fsm.AddTransition(_celebrationState, _idleState);
            _fsm.AddTransition(_excitedState, _idleState);
            _fsm.AddTransition(_excitedState, _colorSetState);
            _fsm.AddTransition(_excitedState, _hintRevealState);
            _fsm.AddTransition(_excitedState, _hintPromptState);
            _fsm.AddTransition(_abandonedState, _idleState);
            _fsm.AddTransition(_abandonedState, _hintRevealState);
            _fsm.AddTransition(_abandonedState, _hintPromptState);
            _fsm.AddTransition(_hintPromptState, _idleState);
            _fsm.AddTransition(_hintPromptState, _excitedState);
            _fsm.AddTransition(_hintPromptState, _hintRevealState);
            _fsm.AddTransition(_hintPromptState, _colorSetState);
            _fsm.AddTransition(_hintRevealState, _idleState);
            _fsm.AddTransition(_hintRevealState, _excitedState);
            _fsm.AddTransition(_hintRevealState, _colorSetState);

            // Go To Celebration
            _fsm.AddTransition(_idleState, _celebrationState);
            // Together with the pair above, every in-level state from greeting through hint reveal
            // can move to celebration; null, title and level select cannot.
            _fsm.AddTransition(_greetingState, _celebrationState);
            _fsm.AddTransition(_tapState, _celebrationState);
            _fsm.AddTransition(_colorSetState, _celebrationState);
            _fsm.AddTransition(_excitedState, _celebrationState);
            _fsm.AddTransition(_abandonedState, _celebrationState);
            _fsm.AddTransition(_hintPromptState, _celebrationState);
            _fsm.AddTransition(_hintRevealState, _celebrationState);
            
            // Go To Null
            _fsm.AddTransition(_titleState, _nullState);
            // With the null self pair and the title pair above, all twelve states can move to
            // null.
            _fsm.AddTransition(_levelSelectState, _nullState);
            _fsm.AddTransition(_idleState, _nullState);
            _fsm.AddTransition(_greetingState, _nullState);
            _fsm.AddTransition(_tapState, _nullState);
            _fsm.AddTransition(_colorSetState, _nullState);
            _fsm.AddTransition(_excitedState, _nullState);
            _fsm.AddTransition(_abandonedState, _nullState);
            _fsm.AddTransition(_celebrationState, _nullState);
            _fsm.AddTransition(_hintPromptState, _nullState);
            _fsm.AddTransition(_hintRevealState, _nullState);
            
            // Until game code requests title, level select or greeting (the three states paired
            // from null), updates and touches go to the null state object.
            _fsm.SetInitialState(_nullState);
		}
        
		void Update()
        {
            // The states' own Update methods poll animation completion and timers each frame, as
            // the abandoned and celebration states do.
            _fsm.CurrentState.Update();
        }
		#endregion

        public void OnTouchBeganHandler(Vector3 position)
        {
            BeamBotState botState = _fsm.CurrentState as BeamBotState;
            botState.OnTouchBeganHandler(position);
        }

        public void OnTouchActiveHandler(Vector3 position)
        {
            BeamBotState botState = _fsm.CurrentState as BeamBotState;
            botState.OnTouchActiveHandler(position);
        }

        public void OnTouchEndHandler(Vector3 position)
        {
            BeamBotState botState = _fsm.CurrentState as BeamBotState;
            botState.OnTouchEndHandler(position);
        }

        public void SetFace(string faceName)
        {
            // Every face is hidden first, so at most one is visible afterwards. A null name, or a
            // name matching no face object, leaves no face shown.
            foreach(GameObject face in Instance.beamBotFaces)
            {
                if (face.activeSelf)
                {
                    face.SetActive(false);
                }
            }

            if (faceName != null)
            {
                foreach(GameObject face in Instance.beamBotFaces)
                {
                    // The match is an exact, case-sensitive comparison with the GameObject name,
                    // and only the first match is shown.
                    if (face.name.Equals(faceName))
                    {
                        face.SetActive(true);
                        break;
                    }
                }
            }
        }

        public void AdjustBeamBotParticleOutput()
        {
            foreach(ParticleSystem ps in particleSystems)
            {
                // A Y scale of 0.4 gives start speed 0.4 × 10 = 4 and start size 0.4 × 1.5 = 0.6
                // on every listed system; X and Z scale are not read.
                ps.startSpeed = beamBot.transform.localScale.y * _PS_SL_MAX_FACTOR;
                ps.startSize = beamBot.transform.localScale.y * _PS_SS_MAX_FACTOR;
            }
        }
        
        public void SetupBeamBotForLevel()
        {
            // The placement comes from a child named "beambotHook" under the level grid's frame.
            // Transform.Find with a plain name searches only immediate children.
            Transform beamBotHook = GameManager.Instance.levelGrid.GetComponent<LevelGrid>().gridFrame.transform.Find("beambotHook");
            
            beamBot.transform.position = beamBotHook.position;
            beamBot.transform.localScale = beamBotHook.localScale;
            beamBot.transform.eulerAngles = beamBotHook.eulerAngles;

            _celebrationState.postCelebration = false;

            HintActive = false;
            HintTimer = 0;
            HintIndex = 0;
            
            // This comes after HintIndex = 0 because that setter clears UseHints on a level with
            // no hints (0 >= 0) but never turns it back on. This line re-enables hints on any
            // level with at least one entry, even if an earlier level had turned them off.
            UseHints = (GameManager.Instance.CurrentLevel.hintData.Length != 0);

            // This must follow the scale copy, since particle speed and size are computed from the
            // bot's new localScale.y.
            AdjustBeamBotParticleOutput();
            RequestGreetingState();
        }

        public void BeamBotRestartLevel()
        {
            // Same hint and celebration reset as level setup, but the bot keeps its position,
            // scale and particle settings. It returns to idle instead of greeting, and
            // RequestIdleState does nothing if idle is already current.
            _celebrationState.postCelebration = false;            

            HintActive = false;
            HintTimer = 0;
            HintIndex = 0;
            
            UseHints = (GameManager.Instance.CurrentLevel.hintData.Length != 0);

            RequestIdleState();
        }
        #endregion

        #region Level Select Methods
        public void LevelSelectTeleport(int toLevel)
        {
            _levelSelectState.MoveToLevel(toLevel);
        }
        
        public void LevelSelectTravel(int toLevel)
        {
            // The coroutine is hosted by this component, so StopAllCoroutines in
            // CheckForCompletedReaction stops it too.
            Instance.StartCoroutine(_levelSelectState.FollowPath(toLevel));
        }

        public void ActivateBeacon()
        {
            if (_fsm.CurrentState.Equals(_levelSelectState))
            {
                _levelSelectState.ActivateBeacon();
            }
        }
        #endregion

        #region Audio Methods
        public void PlayColorAssociatedClip(PhotonType color)
        {
            // Each of the six photon colors plays its own whistle; any other PhotonType value
            // plays nothing.
            switch(color)
            {
                case PhotonType.Red:
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.beambot_redWhistle);
                    break;

                case PhotonType.Orange:
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.beambot_orangeWhistle);
                    break;

                case PhotonType.Yellow:
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.beambot_yellowWhistle);
                    break;

                case PhotonType.Green:
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.beambot_greenWhistle);
                    break;

                case PhotonType.Blue:
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.beambot_blueWhistle);
                    break;

                case PhotonType.Violet:
                    SoundManager.Instance.PlaySFX(GameAudio.Instance.beambot_violetWhistle);
                    break;

            }
        }
        #endregion

        #region Hint Methods
        public void SetupHintCallback(BeamBotHintPromptState.HintRevealCallback callback)
        {
            _hintPromptState.SetupHintPanel(callback);
        }

        public void HideHintPanel()
        {
            _hintPromptState.HideHintPanel();
        }
        #endregion

        #region Boolean Accessors / Mutators
        public bool CheckForAnimationComplete()
        {
            // In level select the answer is whether the bot has stopped travelling (inTransit
            // false). In every other state it is whether no clip is playing on the bot's
            // Animation. State updates and exit sequences poll this.
            if (_fsm.CurrentState.Equals(_levelSelectState))
            {
                return !_levelSelectState.inTransit;
            }
            else 
                return !beamBotAnimation.isPlaying;
        }

        public void CheckForFilterPanelOnReaction()
        {
            // The current state decides whether the filter-panel reaction may interrupt it. If so,
            // its PreExitSequence runs first and only then requests color set, so an exit clip
            // such as the abandoned state's wake-up finishes before the switch.
            if (((BeamBotState) _fsm.CurrentState).HasPriorityOverReaction(BotReactions.colorFilter))
            {
                StartCoroutine(((BeamBotState) _fsm.CurrentState).PreExitSequence(RequestColorSetState));
            }
        }
        
        public void CheckForFilterPanelOffReaction()
        {
            // Closing the panel matters only while in color set, which then exits back to idle.
            if (_fsm.CurrentState.Equals(_colorSetState))
            {
                StartCoroutine(((BeamBotState) _fsm.CurrentState).PreExitSequence(RequestIdleState));
            }
        }

        public bool CheckForTapBeamBot(Vector3 position)
        {
            // Casts up to 100 units from the main camera through the screen point and checks all
            // hits, so objects in front of the bot do not block the tap. Only a collider on the
            // beamBot object itself counts, not one on a child.
            Ray ray = Camera.main.ScreenPointToRay(position);
            RaycastHit[] hits = Physics.RaycastAll(ray, 100f);

            foreach(RaycastHit hit in hits)
            {
                if (hit.collider.gameObject.Equals(beamBot))
                {
                    return true;
                }
            }

            return false;
        }

        public void CheckForCoreReaction()
        {   
            // Two conditions must hold: the current state must yield to the light-core reaction,
            // and the excited state must report the bot excitable. The exit-light check below uses
            // the same pair.
            if (((BeamBotState) _fsm.CurrentState).HasPriorityOverReaction(BotReactions.lightCore) == true && _excitedState.IsBeambotExcitable())
            {
                StartCoroutine(((BeamBotState) _fsm.CurrentState).PreExitSequence(RequestExcitedState));
            }
        }
        
        public void CheckForExitReaction()
        {
            if (((BeamBotState) _fsm.CurrentState).HasPriorityOverReaction(BotReactions.lightExit) == true && _excitedState.IsBeambotExcitable())
            {
                StartCoroutine(((BeamBotState) _fsm.CurrentState).PreExitSequence(RequestExcitedState));
            }
        }
        
        public void CheckForCompletedReaction()
        {
            if (((BeamBotState) _fsm.CurrentState).HasPriorityOverReaction(BotReactions.levelComplete))
            {
                // Level completion skips the exit sequence. Stopping every coroutine on this
                // component cancels any pending PreExitSequence, so no queued Request call fires
                // after celebration begins. The celebration state refuses every reaction, so
                // repeated calls do nothing.
                StopAllCoroutines();
                RequestCelebrationState();
            }
        }
        
        public void CheckForHintCompleteReaction()
        {
            if (((BeamBotState) _fsm.CurrentState).HasPriorityOverReaction(BotReactions.hintComplete))
            {
                StartCoroutine(((BeamBotState) _fsm.CurrentState).PreExitSequence(RequestExcitedState));
            }
        }

        public bool IsFinishedCelebrating()
        {
            // True only while celebrating and after the celebration clip has finished; outside the
            // celebration state the flag is ignored.
            if ((_fsm.CurrentState as BeamBotCelebrationState) != null)
            {
                if (_celebrationState.postCelebration)
                    return true;
            }

            return false;
        }

        public bool IsInState(Type state)
        {
            Debug.Log(_fsm.CurrentState.GetType() + " - " + state);
            // Compares exact runtime types, so a subclass of the passed type does not match. Every
            // call also writes a line to the Unity log.
            return (_fsm.CurrentState.GetType().Equals(state));
        }
        #endregion
        
        #region State Management Methods
        public void RequestNullState()
        {
            _fsm.RequestState(_nullState);
        }

        public void RequestTitleState()
        {
            _fsm.RequestState(_titleState);
        }

        public void RequestLevelSelectState()
        {
            _fsm.RequestState(_levelSelectState);
        }

        public void RequestGreetingState()
        {
            _fsm.RequestState(_greetingState);
        }

        public void RequestIdleState()
        {
            // No idle-to-idle pair is registered in Awake, so an existing idle is left untouched.
            if (_fsm.CurrentState.Equals(_idleState))
            {
                return;
            }

            _fsm.RequestState(_idleState);
        }

        public void RequestTapState()
        {
            _fsm.RequestState(_tapState);
        }

        public void RequestColorSetState()
        {
            _fsm.RequestState(_colorSetState);
        }

        public void RequestCelebrationState()
        {
            _fsm.RequestState(_celebrationState);
        }
        
        public void RequestExcitedState()
        {
            _fsm.RequestState(_excitedState);
        }

        public void RequestAbandonedState()
        {
            _fsm.RequestState(_abandonedState);
        }

        public void RequestHintPromptState()
        {
            _fsm.RequestState(_hintPromptState);
        }

        public void RequestHintRevealState()
        {
            _fsm.RequestState(_hintRevealState);
        }
        #endregion
    }
}

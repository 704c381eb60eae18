/*
 * Runs a Unity game's top-level flow: Awake builds a state machine of title, level-select, load
 * and running states, and Update and OnGUI forward each frame to the current state once
 * InitializeGame has set the first one. Start wires touch handlers and console cheat commands and
 * restores saved volumes. It then starts initialization, first calling GSLInitWrapper.Init off
 * desktop so session messages reach OnStatusChanged, which pauses, resumes, starts or restarts the
 * game. Touches pass a modal/GUI filter before reaching the current state and BeamBot, and a flag
 * pairs each delivered touch-begin with its end. The class also persists shared achievement data,
 * queries the companion app and runs screen fades through one lazily created panel.
 */
using UnityEngine;
using System.Collections;
using StemFramework.Sound;
using SchellGames.Framework.GameDebug;
using SchellGames.Framework.DebugConsole;
using SchellGames.Framework.Version;
using StemFramework.States;
using StemFramework.Analytics;
using StemFramework.Utils;
using System.Collections.Generic;
using PlanetPlannersEmbeddedGameBridge;
using PlanetPlannersEmbeddedGameBridge.EmbeddedGame;
using PlanetPlannersEmbeddedGameBridge.PlanetPlanners;
using PhotonLink.GridItems;
using PhotonLink.Panels;
using PhotonLink.Data;
using PhotonLink.IO;
using PhotonLink.States;
using UnityEngine.UI;

namespace PhotonLink
{
	public class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake, so it is null until that has run, and a later instance's Awake
		/// replaces it.
		/// </summary>
		public static GameManager Instance { get; private set; }
		public bool mute = false;
		/// <summary>
		/// UpdateEfficiency reads a LevelGrid component from this object, so it must be assigned
		/// and carry that component before efficiency is computed.
		/// </summary>
		public GameObject levelGrid;
		public GUISkin guiSkin;

		/// <summary>
		/// Instantiated on the first fade from GameUI.Instance.fadeTransitionPanel and reused by
		/// all three fade methods; its transistionActive flag makes a fade requested mid-transition
		/// return false.
		/// </summary>
		private FadeTransitionPanel _fadeTransitionPanel = null;

		/// <summary>
		/// Has no current state until InitializeGame calls SetInitialState, which is why Update,
		/// OnGUI and the touch-begin path test CurrentState for null.
		/// </summary>
		private FSM _fsm = null;
		private GameTitleState _gameTitleState = null;
		private LevelSelectState _levelSelectState = null;
		private GameLoadState _gameLoadState = null;
		private GameRunningState _gameRunningState = null;

		/// <summary>
		/// Assigned by LoadEmbeddedGameSharedData and ResetEGSharedData; SaveEmbeddedGameSharedData
		/// dereferences it, so it must be non-null before any save.
		/// </summary>
		private EmbeddedGameSharedData _embeddedGameSharedData = null;

		/// <summary>
		/// Set only when a touch-begin actually reached the current state and cleared when the end
		/// is delivered, so a state receives touch-active and touch-end events only for touches
		/// whose begin it saw.
		/// </summary>
		private bool _touchBeganEventHandled = false;

		public delegate void OnFadeTransitionComplete();

		private delegate void CheatCallback1();
		private delegate void CheatCallback2(int value);

		/// <summary>
		/// Set at the very start of InitializeGame; it blocks a second initialization on a later
		/// login message and gates the touch end/active handlers, LogOut and ResetGame.
		/// </summary>
		private bool _gameInitialized = false;
		private bool _consoleWindowEnabled = false;

		private LogRedirector _logRedirector = null;
		private VersionManager _versionManager = null;

		public bool levelCompleted { get; set; }
		/// <summary>
		/// Written only by UpdateEfficiency; it stays at its last value when the current level has
		/// no challenge set.
		/// </summary>
		public bool levelChallengeSatisfied { get; set; }

		public LightManager _lightManager { get; private set; }
		public UITriggers UITriggers { get; set; }

		/// <summary>
		/// Key passed to LevelOrganizer by the three level properties below; ShowPackEndAnimation
		/// overwrites it.
		/// </summary>
		public int CurrentLevelIndex { get; set; }

		internal LevelData CurrentLevel
		{
			// Looked up on every read rather than cached, so it always follows the present
			// CurrentLevelIndex.
			get { return LevelOrganizer.Instance.GetLevelData(CurrentLevelIndex); }
		}

		internal LevelData NextLevelInPack
		{
			get { return LevelOrganizer.Instance.GetNextLevelDataInPack(CurrentLevelIndex);}
		}

		internal LevelData NextLevel
		{
			get { return LevelOrganizer.Instance.GetNextLevelData(CurrentLevelIndex); }
		}

		internal bool IsCurrentLevelValid
		{
			// A level counts as valid only when it has a challenge set; UpdateEfficiency returns
			// early otherwise.
			get { return (CurrentLevel.levelChallengeSet != null); }
		}

		public int CurrentPackIndex { get; set; }

		// We want to avoid recreating levels for every LevelSelectState
		internal string CurrentScreen { get; set; }

		/// <summary>
		/// Awake runs before Start, so the machine and its states exist before Start launches
		/// InitializeGame and before any Request method is called.
		/// </summary>
		private void Awake()
		{
			Instance = this;

			// Custom frame rate in place of VSync, users don't like VSync on and we need a consistent frame rate on the webemg build
			Application.targetFrameRate =  60;

			_fsm = new FSM();
			_gameTitleState = new GameTitleState();
			_levelSelectState = new LevelSelectState();
			_gameLoadState = new GameLoadState();
			_gameRunningState = new GameRunningState();
			_fsm.AddState(_gameTitleState);
			_fsm.AddState(_levelSelectState);
			_fsm.AddState(_gameLoadState);
			_fsm.AddState(_gameRunningState);
			// Transitions are registered as from/to pairs; each of the four states gets one to the
			// title state, which RestartGame and RequestGameTitleState request.
			_fsm.AddTransition(_gameTitleState, _levelSelectState);
			_fsm.AddTransition(_levelSelectState, _gameTitleState);
			_fsm.AddTransition(_levelSelectState, _gameLoadState);
			_fsm.AddTransition(_gameLoadState, _gameRunningState);
			_fsm.AddTransition(_gameRunningState, _gameLoadState);
			_fsm.AddTransition(_gameRunningState, _levelSelectState);
			_fsm.AddTransition(_gameTitleState, _gameTitleState);
			_fsm.AddTransition(_levelSelectState, _gameTitleState);
			_fsm.AddTransition(_levelSelectState, _gameTitleState);
			_fsm.AddTransition(_gameLoadState, _gameTitleState);
			_fsm.AddTransition(_gameRunningState, _gameTitleState);

			_logRedirector = new LogRedirector();
			_versionManager = new VersionManager();

			_lightManager = new LightManager();
			UITriggers = new UITriggers();
		}

		public void Initialize(string data)
		{
		}

		public void ReturnToEcologyGame(string data)
		{
		}

		/// <summary>
		/// Order matters: PPEG first, then progress refresh and save, then shared data (which needs
		/// the PPEG key), and only then the initial state, whose entry may read all of that.
		/// </summary>
		IEnumerator InitializeGame()
		{
			_gameInitialized = true;
			// PPEG initialization required before any session data is accessed and before creating bot in TitleState
			PPEGManager.Instance.Initialize(PPEGBridgeType.FLASH_EMBEDDED_GAME);
			
			// Refresh progress everytime launched
			ProgressManager.Instance.Initialize();
			ProgressManager.Instance.Save();

			LoadEmbeddedGameSharedData();

			// Setting the fsm to initialize with the the title state
			_fsm.SetInitialState(_gameTitleState);			
			// The single yield ends the coroutine, so all the setup above runs synchronously
			// inside the StartCoroutine call.
			yield return null;
		}

		/// <summary>
		/// Used when the session user changes: reloads progress and shared data for the new user,
		/// destroys the current grid, then returns to the title state.
		/// </summary>
		private void RestartGame()
		{
			ProgressManager.Instance.Initialize();
			ProgressManager.Instance.Save();
			
			LoadEmbeddedGameSharedData();

			_gameRunningState.DestoryGrid();

			_fsm.RequestState(_gameTitleState);
		}

		// Use this for initialization
		void Start ()
		{
			// After registration InputManager calls the three touch handlers below; end and active
			// ignore events until _gameInitialized is set.
			InputManager.Instance.MultiTouchEnabled = true;
			InputManager.Instance.SetTouchBeganHandler(OnTouchBeganHandler);
			InputManager.Instance.SetTouchEndHandler(OnTouchEndHandler);
			InputManager.Instance.SetTouchActiveHandler(OnTouchActiveHandler);	
			
			// Cheats
			Console.RegisterCommand("unlockalllevels", new CheatCallback1(UnlockAllLevels));
			// Every command registered here is unregistered by the same name in OnDestroy, so a
			// new command needs an entry in both places; touchmarker uses CheatCallback2 because
			// it takes an int argument.
			Console.RegisterCommand("resetalllevels", new CheatCallback1(ResetAllLevels));
			Console.RegisterCommand("resetachievements", new CheatCallback1(ResetAchievements));
			Console.RegisterCommand("clearachievements", new CheatCallback1(ClearAchievements));

			Console.RegisterCommand("mute", new CheatCallback1(Mute));
			Console.RegisterCommand("unmute", new CheatCallback1(Unmute));
			Console.RegisterCommand("refresh", new CheatCallback1(RefreshLight));
			Console.RegisterCommand("lightManager", new CheatCallback1(ShowLightManagerPath));
			Console.RegisterCommand("beambotTraverse", new CheatCallback1(TraverseLevelPath));
			Console.RegisterCommand("version", new CheatCallback1(Version));
			Console.RegisterCommand("logout", new CheatCallback1(LogOut));
			Console.RegisterCommand("activateBeacon", new CheatCallback1(ShowPackEndAnimation));
			Console.RegisterCommand("resetgame", new CheatCallback1(ResetGame));
			Console.RegisterCommand("touchmarker", new CheatCallback2(EnableTouchMarker));

			// Volumes stored by Mute and Unmute are reapplied only when their keys exist, so a
			// first launch keeps SoundManager's defaults.
			if ( PlayerPrefs.HasKey("musicVolume"))
			{
				SoundManager.Instance.SetMusicVolume( PlayerPrefs.GetFloat("musicVolume"));
			}

			if ( PlayerPrefs.HasKey("sfxVolume"))
			{
				SoundManager.Instance.SetSFXVolume( PlayerPrefs.GetFloat("sfxVolume"));
			}

			// Desktop players log the local app data folder and initialize at once; other
			// platforms first pass this GameObject's name and the string "OnStatusChanged" to
			// GSLInitWrapper so status messages can call back.
			if ( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer )
			{
				Debug.Log("ProgressData Location: " + System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData));
                StartCoroutine( InitializeGame() );
			}
			else
			{
				GSLInitWrapper.Init(gameObject.name, "OnStatusChanged");
				StartCoroutine( InitializeGame() );
			}
		}

		/// <summary>
		/// Reached by the method name given as a string in Start, so renaming it means changing
		/// that string as well.
		/// </summary>
		private void OnStatusChanged(string message)
		{
			Debug.Log("OnStatusChanged message: " + message);

			switch(message)
			{
				case "sessionUnavailableNeedsAck":
				{
					Debug.Log("Unsuccessful init, we are NOT logged in");
				}
				break;
				case "sessionAvailableNeedsAck":
				{
					Debug.Log("Successful init, we are logged in");

					// This should mean ECG is active again, so we want this game to be active
					Time.timeScale = 1.0f;

					// Sometimes this will get called when we login again
					if(!_gameInitialized)
					{
						AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.SessionStart("start"));

						// Only reached if Start's InitializeGame has not already set
						// _gameInitialized, so a re-login does not reinitialize.
						StartCoroutine( InitializeGame() );
					}
				}
				break;
				case "sessionChangedNeedsAck":
				{
					Debug.Log("UserHasChanged, we are logged in as different user");
					Time.timeScale = 1.0f;

					RestartGame();
				}
				break;
				case "sessionIsSuspendingNeedsAck":
				{
					// A zero time scale freezes time-scaled updates until an available or changed
					// message sets it back to 1.
					Time.timeScale = 0.0f;
				}
				break;
				case "sessionOnline":
				{

				}
				break;
				case "sessionOffline":
				{

				}
				break;
				default:
				{
					Debug.LogWarning("OnStatusChanged: Unknown message: " + message);
				}
				break;
			}
		}

		/// <summary>
		/// Copies the achievements out of AchievementManager before writing, so the stored object
		/// always carries the manager's latest data.
		/// </summary>
		public void SaveEmbeddedGameSharedData()
		{
			_embeddedGameSharedData.achievements = AchievementManager.Instance.GetAchievementData();

			// Specifying parameters so we can have a null key, since the admin login has no userCode
			PIIStorage.Save<EmbeddedGameSharedData>(PPEGManager.Instance.GetEGSharedDataKey(GameAssetData.Instance.bundleId), _embeddedGameSharedData, GameAssetData.Instance.bundleId, null, null);
		}

		/// <summary>
		/// SetAchievementData receives the loaded value before the null check, so on a first run it
		/// is given null; a fresh object is then created and saved, and later loads find stored
		/// data.
		/// </summary>
		public void LoadEmbeddedGameSharedData()
		{
			Debug.Log("LoadEmbeddedGameSharedData");

			// Specifying parameters so we can have a null key or default object type
			_embeddedGameSharedData = PIIStorage.Load<EmbeddedGameSharedData>(PPEGManager.Instance.GetEGSharedDataKey(GameAssetData.Instance.bundleId), GameAssetData.Instance.bundleId, null);
			
			AchievementManager.Instance.SetAchievementData(_embeddedGameSharedData);

			if(_embeddedGameSharedData == null)
			{
				_embeddedGameSharedData = new EmbeddedGameSharedData();

				SaveEmbeddedGameSharedData();
			}
		}

		// Called from BeamBot when opening the companion app
		public int GetPPEGTokens()
		{
			int userTokens = 0;	

			PlanetPlannersSharedData ppsd = PIIStorage.Load<PlanetPlannersSharedData>("com.veldarix.learning.games.planetplanners_PPEGSharedData", "com.veldarix.learning.games.planetplanners", null);

			// NOTE: Null can happen if the companion app hasn't been played yet, but has been installed.
			if(ppsd != null)
			{
				userTokens = ppsd.availableResearchTokens;
			}

			return userTokens;
		}

		/// <summary>
		/// Always false in the editor; on a device it asks PPEGManager whether the companion app's
		/// URL scheme is available.
		/// </summary>
		public bool IsPPInstalled()
		{
			bool isPPInstalled = false;

			if (!Application.isEditor)
			{
				isPPInstalled = PPEGManager.Instance.IsAppInstalled("planetplanners://");
			}

			return isPPInstalled;
		}

		// PIIStorage will store a null if the game hasn't been played yet, set isPPUnplayed to true if the data is null
		public bool IsPPUnplayed()
		{
			bool isPPUnplayed = true;

			if (!Application.isEditor)
			{
				// PIIStorage will store null if no data is available, so we are checking agains null here
				isPPUnplayed = PIIStorage.Load<PlanetPlannersSharedData>("com.veldarix.learning.games.planetplanners_PPEGSharedData", "com.veldarix.learning.games.planetplanners", null) == null;
			}

			return isPPUnplayed;
		}

		/// <summary>
		/// Resets the manager's achievements, then saves a new default object, so storage ends up
		/// holding default data rather than nothing.
		/// </summary>
		private void ResetEGSharedData()
		{
			_embeddedGameSharedData = null;

			AchievementManager.Instance.ResetAchievementData();

			_embeddedGameSharedData = new EmbeddedGameSharedData();

			SaveEmbeddedGameSharedData();
		}

		// Called from UI
		public void GoToPlannetPlanners()
		{
			// Launching the companion app is only attempted outside the editor.
			if (!Application.isEditor)
			{
				PPEGManager.Instance.LaunchPlanetPlanners();
			}
			else
			{
				Debug.LogWarning("Cannot switch to Planet Planners from editor.");
			}
		}

		// Update is called once per frame
		void Update ()
		{
			// CurrentState is null until InitializeGame sets it, so early frames skip the machine.
			if (_fsm.CurrentState != null)
			{
				_fsm.Update();
			}
		}

		void OnGUI()
		{
			// Console input is processed on every OnGUI call, even before the machine has a state.
			ConsoleVisual.ProcessInput();
			GUI.skin = guiSkin;

			if (_fsm.CurrentState != null)
			{
				_fsm.OnGUIUpdate();
			}
		}

		/// <summary>
		/// Editor pauses are ignored; on devices losing focus logs a session end, and regaining it
		/// logs a session start and resets the achievement token tracker.
		/// </summary>
		void OnApplicationPause(bool pauseStatus )
		{
			if (Application.isEditor)
			{
				return;
			}

			Debug.Log("Pause Status = " + pauseStatus);

			if (pauseStatus)
			{
				AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.SessionEnd("loseFocus"));
			}
			else
			{
				AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.SessionStart("regainFocus"));
				AchievementManager.Instance.ResetAchievementTokenTracker();
			}
		}

		/// <summary>
		/// These four methods let UI and states request a move without holding references to the
		/// state objects.
		/// </summary>
		public void RequestGameTitleState()
		{
			_fsm.RequestState(_gameTitleState);
		}

		public void RequestLevelSelectState()
		{
			_fsm.RequestState(_levelSelectState);
		}

		public void RequestGameLoadState()
		{
			_fsm.RequestState(_gameLoadState);
		}

		public void RequestGameRunningState()
		{
			_fsm.RequestState(_gameRunningState);
		}

		public IState GetCurrentState()
		{
			return _fsm.CurrentState;
		}

		#region FIO_CHEAT_COMMANDS

		[CommandDescription("Unlocks all the levels in the game.")]
		public void UnlockAllLevels()
		{
			ProgressManager.Instance.UnlockAllLevels();
		}

		[CommandDescription("Resets all the levels in the game.")]
		public void ResetAllLevels()
		{
			ProgressManager.Instance.ResetAllLevels();
		}

		[CommandDescription("Resets all the achievements in the game.")]
		public void ResetAchievements()
		{
			ResetEGSharedData();
		}

		[CommandDescription("Clears all the achievement data in the game and saves.")]
		public void ClearAchievements()
		{
			ResetEGSharedData();

			// Specifying parameters so we can have a null key, since the admin login has no userCode
			PIIStorage.Save<EmbeddedGameSharedData>(PPEGManager.Instance.GetEGSharedDataKey(GameAssetData.Instance.bundleId), null, GameAssetData.Instance.bundleId, null, null);
		}

		[CommandDescription("Mute the game and save to PlayerPrefs.")]
		public void Mute()
		{
			PlayerPrefs.SetFloat("musicVolume", 0.0f);
			PlayerPrefs.SetFloat("sfxVolume", 0.0f);

			SoundManager.Instance.SetMusicVolume( 0.0f);
			SoundManager.Instance.SetSFXVolume( 0.0f);
		}

		[CommandDescription("Unmute the game and save to PlayerPrefs.")]
		public void Unmute()
		{
			PlayerPrefs.SetFloat("musicVolume", 1.0f);
			PlayerPrefs.SetFloat("sfxVolume", 1.0f);

			SoundManager.Instance.SetMusicVolume( 1.0f);
			SoundManager.Instance.SetSFXVolume( 1.0f);
		}

		[CommandDescription("Refreshes the light the current level.")]
		public void RefreshLight()
		{
			// The light is only refreshed while the running state is current.
			if (_fsm.CurrentState.Equals(_gameRunningState))
			{
				_gameRunningState.OnDebugRefreshLight();
			}
		}

		[CommandDescription("Shows light manager path (inspector only).")]
		public void ShowLightManagerPath()
		{
			_lightManager.ShowCurrentPaths();
		}

		[CommandDescription("Traverses beambot through current level select screen if he's in it.")]
		public void TraverseLevelPath()
		{
			// Only acts while BeamBot is in its level-select state; it is teleported to 0 and then
			// sent traveling to 9.
			if (BeamBot.Instance.IsInState(typeof(BeamBotStates.BeamBotLevelSelectState)))
			{
				BeamBot.Instance.LevelSelectTeleport(0);
				BeamBot.Instance.LevelSelectTravel(9);
			}
			else
			{
				Debug.Log("Beam bot is not in a valid state for this to work.");
			}
		}

		[CommandDescription("Prints the current version from the version manager.")]
		public void Version()
		{
			Debug.Log("Version: " + _versionManager.VersionLabel);
		}

		public void LogOut()
		{
			if (_gameInitialized)
			{
				GSLLoginWrapper.logout();
			}
		}

		[CommandDescription("Shows the Pack End Celebration animation for BeamBot. Only if you're in the Level Select State.")]
		public void ShowPackEndAnimation()
		{
			// CurrentLevelIndex becomes the levelNumber of the current pack's last level, so
			// CurrentLevel and related lookups point at the end of the pack before the beacon
			// sequence plays.
			LevelPack curPack = GameAssetData.Instance.gameLevelData.packs[CurrentPackIndex];
			Instance.CurrentLevelIndex = curPack.levels[curPack.levels.Length-1].levelNumber;
			BeamBot.Instance.LevelSelectTeleport(9);
			BeamBot.Instance.ActivateBeacon();
			_levelSelectState.MoveToBeaconCamera();
			StartCoroutine(_levelSelectState.EndPackCameraAnimation());
			SoundManager.Instance.PlaySFX(GameAudio.Instance.beaconActivating);
		}

		[CommandDescription("Resets the game to a fresh unplayed state, syncs the state to the cloud and force quits.")]
		public void ResetGame()
		{
			// Only allow this if the game was properly initialized
			if (_gameInitialized)
			{
				ResetEGSharedData();
				ProgressManager.Instance.ResetAllLevels();
				ProgressManager.Instance.Save();

				if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.OSXPlayer )
				{
					PIIStorage.AsyncSave<PhotonLinkProgressData>(GameAssetData.Instance.bundleId + "_LightSmith", ProgressManager.Instance.progressData, GameAssetData.Instance.bundleId, gameObject.name, "OnResetGameComplete");
				}
			}
		}

		[CommandDescription("Enables/Disables the touch marker. \n Usage: touchmarker [0 or 1]")]
		public void EnableTouchMarker(int status)
		{
			// Only 0 disables the marker; any other value, such as 2, enables it.
			if(status == 0){
				InputManager.Instance.enableTouchMarker = false;
			}else{
				InputManager.Instance.enableTouchMarker = true;
			}
		}

		/// <summary>
		/// Called by the name passed as a string in ResetGame's AsyncSave call, so it must keep
		/// this name.
		/// </summary>
		private void OnResetGameComplete()
		{
			Application.Quit();
		}

		#endregion

		/// <summary>
		/// While a modal panel is open or the pointer is over GUI, neither the state nor BeamBot
		/// sees the touch, and touches missing interactive GUI are only logged. Otherwise the state
		/// receives it and sets the flag, and BeamBot receives it too.
		/// </summary>
		private void OnTouchBeganHandler(Vector3 position)
		{
			// GUIs will take precedent over beambot and level grid interaction
			if (PanelManager.Instance.modalPanelActive || PanelManager.Instance.mouseOverGUI)
			{
				// Filter out GUI touches
				if (!((PhotonLinkState) _fsm.CurrentState).IsTouchOnInteractableGUI(position))
				{
					AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.TouchNonInteractive(position));
				}
			}
			else
			{
				if (_fsm.CurrentState != null)
				{
					((PhotonLinkState) _fsm.CurrentState).OnTouchBeganHandler(position);
					_touchBeganEventHandled = true;
				}
				BeamBot.Instance.OnTouchBeganHandler(position);
			}		
		}

		private void OnTouchEndHandler(Vector3 position)
		{
			// Prevent TouchEnded from firing when the modal panel isn't even active
			if (!_gameInitialized)
			{
				return;
			}

			// The state only receives an end whose begin it received, while BeamBot receives every
			// end once initialized.
			if (_touchBeganEventHandled)
			{
				// We want to let the touch end occur even if the modal is active, to prevent the laser or interactive items from hovering afterwards
				_touchBeganEventHandled = false;
				((PhotonLinkState) _fsm.CurrentState).OnTouchEndHandler(position);
			}

			BeamBot.Instance.OnTouchEndHandler(position);
		}

		/// <summary>
		/// The state gets at most one active event per call: with the flag set it gets the touch
		/// (or an open modal turns it into an end), and without the flag it gets it in the hover
		/// path below only if no modal or GUI is in the way.
		/// </summary>
		private void OnTouchActiveHandler(Vector3 position)
		{
			if (!_gameInitialized)
			{
				return;
			}

			if (_touchBeganEventHandled)
			{
				if (PanelManager.Instance.modalPanelActive)
				{
					// Calling touch ended when touch active gets interrupted by a modal panel
					OnTouchEndHandler(position);

				}
				else{
					((PhotonLinkState) _fsm.CurrentState).OnTouchActiveHandler(position);
				}
			}

			// Don't interact with BeamBot if the modal is active or if the mouse is hovering a GUI
			if (PanelManager.Instance.modalPanelActive || PanelManager.Instance.mouseOverGUI)
			{
				return;
			}

			if (_fsm.CurrentState != null && !_touchBeganEventHandled)
			{
				((PhotonLinkState) _fsm.CurrentState).OnTouchActiveHandler(position);
			}

			BeamBot.Instance.OnTouchActiveHandler(position);
		}

		/// <summary>
		/// Starts satisfied and fails on the first inactive LightCore, the first inactive exit, or
		/// the first challenge whose modifier usage exceeds its goal.
		/// </summary>
		public void UpdateEfficiency()
		{
			if (!IsCurrentLevelValid)
			{
				return;
			}

			// Default to true
			levelChallengeSatisfied = true;

			LevelGrid grid = levelGrid.GetComponent<LevelGrid>();

			List<LightActuator> lalist = grid.GetLightActuators();
			List<LightExit> exitList = grid.GetLightExits();

			foreach (LightActuator la in lalist)
			{
				// Only actuators that are LightCore instances count; other actuators may stay
				// inactive.
				if (la is LightCore && !la.Activated)
				{
					levelChallengeSatisfied = false;
					break;
				}
			}

			foreach (LightExit le in exitList)
			{
				if (!le.Activated)
				{
					levelChallengeSatisfied = false;
					break;
				}
			}

			// Difference between each modifier and the goal amount
			if (CurrentLevel.levelChallengeSet != null)
			{
				LevelChallengeSet lcs = CurrentLevel.levelChallengeSet;
				foreach (LevelChallenge lc in lcs.challenges)
				{
					// Usage at the goal still passes: goal 3 with 3 uses gives 0, but 4 uses gives
					// 1 > 0 and fails.
					if (PlayerInventory.Instance.modifierUsageCount[(int) lc.type] - lc.modifierGoal > 0)
					{
						levelChallengeSatisfied = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns false while a transition runs or when the panel is not showing; otherwise it
		/// swaps in the requested out-type and hides, and the one-shot callback runs the caller's
		/// callback before restoring the previous type and clearing itself.
		/// </summary>
		public bool FadeFromColor(OnFadeTransitionComplete callback = null, PanelAnimationType animationType = PanelAnimationType.custom2)
		{
			if (_fadeTransitionPanel == null)
			{
				GameObject fadeTransitionPanel = Instantiate(GameUI.Instance.fadeTransitionPanel);
				_fadeTransitionPanel = fadeTransitionPanel.GetComponent<FadeTransitionPanel>();
			}

			if (_fadeTransitionPanel.transistionActive)
			{
				return false;	
			}	

			if (_fadeTransitionPanel.gameObject.activeSelf)
			{
				PanelAnimationType currentAniType =  _fadeTransitionPanel.outTransitionType;
				_fadeTransitionPanel.outTransitionType = animationType;
				_fadeTransitionPanel.SetOutTransitionCompleteCallback(delegate()
				{
					if (callback != null)
					{
						callback();
					}

					// Rechecked because the callback fires later, when the panel object may no
					// longer exist.
					if (_fadeTransitionPanel != null)
					{
						_fadeTransitionPanel.outTransitionType = currentAniType;
						_fadeTransitionPanel.SetOutTransitionCompleteCallback(null);
					}
					
				});
					
				_fadeTransitionPanel.Hide(false);
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Unlike FadeFromColor this does not need the panel to be showing; it sets black colors,
		/// swaps in the requested in-type with a one-shot restoring callback, and shows the panel.
		/// </summary>
		public bool FadeToBlack(OnFadeTransitionComplete callback = null, PanelAnimationType animationType = PanelAnimationType.custom2)
		{
			if (_fadeTransitionPanel == null)
			{
				GameObject fadeTransitionPanel = Instantiate(GameUI.Instance.fadeTransitionPanel);
				_fadeTransitionPanel = fadeTransitionPanel.GetComponent<FadeTransitionPanel>();
			}

			// An in-type of none is replaced by the out-type before being saved, so the callback
			// restores a real animation; this replacement happens even when the fade is then
			// refused.
			if (_fadeTransitionPanel.inTransitionType == PanelAnimationType.none)
			{
				_fadeTransitionPanel.inTransitionType = _fadeTransitionPanel.outTransitionType;
			}

			if (_fadeTransitionPanel.transistionActive)
			{
				return false;
			}

			_fadeTransitionPanel.SwapColors(FadeColors.black);
			PanelAnimationType currentAniType =  _fadeTransitionPanel.inTransitionType;
			_fadeTransitionPanel.inTransitionType = animationType;
			_fadeTransitionPanel.SetInTransitionCompleteCallback(delegate()
			{
				if (callback != null)
				{
					callback();
				}

				if (_fadeTransitionPanel != null)
				{
					_fadeTransitionPanel.inTransitionType = currentAniType;
					_fadeTransitionPanel.SetInTransitionCompleteCallback(null);
				}

			});
			
			_fadeTransitionPanel.Show();	
			return true;		
		}

		public bool FadeToWhite(OnFadeTransitionComplete callback = null, PanelAnimationType animationType = PanelAnimationType.custom2)
		{
			// FadeToWhite reuses the black fade and then swaps the colors to white; the swap only
			// needs the panel to exist, so it happens even when the fade was refused.
			bool success = FadeToBlack(callback, animationType);
			if(_fadeTransitionPanel)
				_fadeTransitionPanel.SwapColors(FadeColors.white);
			return success;
		}

		public string GetVersion()
		{
			return this._versionManager.VersionLabel;
		}

		private void OnDestroy()
		{
			// Logs a session end tagged "quit" and unregisters every cheat command that Start
			// registered.
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.SessionEnd("quit"));

			// Cheats
			Console.UnRegisterCommand("unlockalllevels");
			Console.UnRegisterCommand("resetalllevels");
			Console.UnRegisterCommand("resetachievements");
			Console.UnRegisterCommand("clearachievements");

			Console.UnRegisterCommand("mute");
			Console.UnRegisterCommand("unmute");
			Console.UnRegisterCommand("refresh");
			Console.UnRegisterCommand("lightManager");
			Console.UnRegisterCommand("beambotTraverse");
			Console.UnRegisterCommand("version");
			Console.UnRegisterCommand("logout");
			Console.UnRegisterCommand("activateBeacon");
			Console.UnRegisterCommand("resetgame");
			Console.UnRegisterCommand("touchmarker");
		}
	}
}

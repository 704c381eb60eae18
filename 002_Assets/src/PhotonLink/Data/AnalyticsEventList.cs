/*
 * Holds serialized analytics event fields and factory methods that callers pass to
 * AnalyticsManager.LogEvent, for example the tap state's BeambotTouch and TutorialImageShowed
 * calls. The instance is loaded lazily from Resources. Each factory builds and returns a fresh
 * AnalyticsEvent with default contents; none of the shown factories reads its parameters or the
 * serialized fields.
 */
using StemFramework;
using StemFramework.Analytics;

namespace PhotonLink.Data
{
	public class AnalyticsEventList : UnityEngine.ScriptableObject
	{
		private static AnalyticsEventList _instance = null;
		/// <summary>
		/// Loads the asset from Resources at Data/AnalyticsEventList on first access and caches it.
		/// If the load finds nothing, or the asset is of another type, the as-cast leaves null, and
		/// the load is retried on the next access.
		/// </summary>
		public static AnalyticsEventList Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = UnityEngine.Resources.Load("Data/AnalyticsEventList") as AnalyticsEventList;
				}
				return _instance;
			}
		}

		/// <summary>
		/// Returns a new default AnalyticsEvent; nothing from target is copied into it.
		/// </summary>
		private AnalyticsEvent Clone(AnalyticsEvent target)
		{
			AnalyticsEvent eve = new AnalyticsEvent();
			return eve;
		}

		#region AnalyticsEvents

		/// <summary>
		/// Serialized per-event fields, one per factory below, assigned in the asset. The factories
		/// in this class do not read them.
		/// </summary>
		public AnalyticsEvent sessionStart;
		public AnalyticsEvent sessionEnd;
		public AnalyticsEvent playthroughStart;
		public AnalyticsEvent playthroughEnd;
		public AnalyticsEvent gameStart;
		public AnalyticsEvent gameEnd;
		public AnalyticsEvent levelStart;
		public AnalyticsEvent levelSolved;
		public AnalyticsEvent levelSolvedMetricsTimeSpent;
		public AnalyticsEvent levelSolvedMetricsHintsUsed;
		public AnalyticsEvent levelEnd;
		public AnalyticsEvent buttonPress;
		public AnalyticsEvent screenShowed;
		public AnalyticsEvent levelCompleteStart;
		public AnalyticsEvent levelCompleteEnd;
		public AnalyticsEvent tutorialImageShowed;
		public AnalyticsEvent packTap;
		public AnalyticsEvent packEnter;
		public AnalyticsEvent packExit;
		public AnalyticsEvent packComplete;
		public AnalyticsEvent levelSelect;
		public AnalyticsEvent packSelect;
		public AnalyticsEvent packPan;
		public AnalyticsEvent beambotTouch;
		public AnalyticsEvent modifierPlacement;
		public AnalyticsEvent modifierRotation;
		public AnalyticsEvent modifierDragStart;
		public AnalyticsEvent modifierDragEnd;
		public AnalyticsEvent modifierTap;
		public AnalyticsEvent modifierDiscard;
		public AnalyticsEvent adjustFilterStart;
		public AnalyticsEvent adjustFilterEnd;
		public AnalyticsEvent adjustShifterStart;
		public AnalyticsEvent adjustShifterEnd;
		public AnalyticsEvent levelBoardCleared;
		public AnalyticsEvent shifterSet;
		public AnalyticsEvent filterSet;
		public AnalyticsEvent touchNonInteractive;
		public AnalyticsEvent hintAvailable;
		public AnalyticsEvent hintAccepted;
		public AnalyticsEvent hintInteraction;
		public AnalyticsEvent achievementAwarded;
		public AnalyticsEvent achievementListStart;
		public AnalyticsEvent achievementListEnd;
		public AnalyticsEvent achievementToastStart;
		public AnalyticsEvent achievementToastEnd;
		public AnalyticsEvent ppCallbackStart;
		public AnalyticsEvent ppCallbackEnd;
		#endregion

		#region Data
		/// <summary>
		/// Returns the same value for every levelNum; the argument is not read.
		/// </summary>
		public string GetAnalyticsLevelID(int levelNum)
		{
			return "";
		}
		#endregion

		#region AnalyticsCalls
		/// <summary>
		/// The boundaryType argument is not read; each call returns its own new instance.
		/// </summary>
		public AnalyticsEvent SessionStart(string boundaryType)
		{
			AnalyticsEvent actualEvent = new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// Matches SessionStart: boundaryType is ignored and a new event is returned.
		/// </summary>
		public AnalyticsEvent SessionEnd(string boundaryType)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// Playthrough and game start/end factories take no data and each return a new default
		/// event.
		/// </summary>
		public AnalyticsEvent PlaythroughStart()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent PlaythroughEnd()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent GameStart()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent GameEnd()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// Level lifecycle factories, LevelStart through LevelEnd, return independent default
		/// events on each call.
		/// </summary>
		public AnalyticsEvent LevelStart()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent LevelSolved()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent LevelSolvedMetricsTimeSpent()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent LevelSolvedMetricsHintsUsed()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			return actualEvent;
		}

		/// <summary>
		/// The completed flag does not change the returned event.
		/// </summary>
		public AnalyticsEvent LevelEnd(bool completed)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// buttonName is not read, so every button press yields an identical default event.
		/// </summary>
		public AnalyticsEvent ButtonPress(string buttonName)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent ScreenShowed()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent LevelCompleteStart()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent LevelCompleteEnd(string result)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		/// <summary>
		/// The tap state passes true and the instantiated tutorial's name here; neither value
		/// reaches the returned event.
		/// </summary>
		public AnalyticsEvent TutorialImageShowed(bool triggeredByTap, string tutorialName)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		/// <summary>
		/// Pack factories take a pack id that none of them reads.
		/// </summary>
		public AnalyticsEvent PackTap(int packID)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent PackEnter(int packID)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent PackExit(int packID)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent PackComplete(int packID)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent LevelSelect(int levelNum)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent PackSelect(int packID)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// startX and endX are not read.
		/// </summary>
		public AnalyticsEvent PackPan(int packID, float startX, float endX)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// The tap state calls this with "laugh" or "tutorial"; the result string is not stored in
		/// the event.
		/// </summary>
		public AnalyticsEvent BeambotTouch(string result)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// Modifier factories ignore their type, location and rotation strings and return a new
		/// default event.
		/// </summary>
		public AnalyticsEvent ModifierPlace(string location, string modifierType)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent ModifierRotate(string resultingRotation, string modifierType, string location)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
	
		public AnalyticsEvent ModifierDragStart(string modifierType, string startLocation)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			return actualEvent;
		}
		
		public AnalyticsEvent ModifierDragEnd(string modifierType, string endLocation)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent ModifierTap(string modifierType, string location)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent ModifierDiscard(string modifierType)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// Filter and shifter adjustment factories ignore the colour and state strings.
		/// </summary>
		public AnalyticsEvent AdjustFilterStart(string lightColor)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent AdjustFilterEnd(string startState, string endState)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent AdjustShifterStart(string lightColor)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent AdjustShifterEnd(string startState, string endState)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent LevelBoardCleared()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// The setting string is not read.
		/// </summary>
		public AnalyticsEvent ShifterSet(string setting)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent FilterSet(string setting)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// The touch position is not read.
		/// </summary>
		public AnalyticsEvent TouchNonInteractive(UnityEngine.Vector2 position)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();

			return actualEvent;
		}

		/// <summary>
		/// hintNum and the modifier strings passed to the hint factories are not read.
		/// </summary>
		public AnalyticsEvent HintAvailable(int hintNum)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent HintAccepted(int hintNum, string initialResult, string hintModifierType, string hintModifierSetting, string placedModifierType, string placedModifierSetting)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent HintInteraction(string result, string hintModifierType, string hintModifierSetting, string placedModifierType, string placedModifierSetting)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		/// <summary>
		/// Achievement factories ignore the id and name arguments.
		/// </summary>
		public AnalyticsEvent AchievementAwarded(int achievementID, string achievementName)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent AchievementListStart()
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent AchievementListEnd(string result)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}

		public AnalyticsEvent AchievementToastStart(int achievementID, string achievementName)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent AchievementToastEnd(int achievementID, string achievementName)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		/// <summary>
		/// The variation and result strings are not read.
		/// </summary>
		public AnalyticsEvent PPCallbackStart(string variation)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		
		public AnalyticsEvent PPCallbackEnd(string result)
		{
			AnalyticsEvent actualEvent =  new AnalyticsEvent();
			
			return actualEvent;
		}
		#endregion
	}
}

/*
 * Keeps a lazily created singleton that tracks achievements, awards them on game events and shows
 * them as queued notifications. SetAchievementData must run before any other member that reads the
 * achievement or display lists, because both stay null until then. Each award method that finds a
 * newly earned achievement adds its token reward, saves shared data, logs it, queues it and calls
 * DisplayAchievementNotification. That call shows the next queued item and checks the token total
 * and cooldown that set the plug eligibility flag read by TryShowAchievementPlug.
 */
using System.Collections.Generic;
using UnityEngine;
using PlanetPlannersEmbeddedGameBridge.EmbeddedGame;

using StemFramework.Analytics;
using StemFramework.Sound;

using PhotonLink.Data;
using PhotonLink.Panels;

namespace PhotonLink
{
	public class AchievementManager
	{
		public static AchievementManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AchievementManager();
				}

				return _instance;
			}
		}

		static AchievementManager _instance = null;

		/// <summary>
		/// Working copy of the asset achievements; unlock flags are written on its items' data.
		/// </summary>
		List<Achievement> _achievements = null;
		/// <summary>
		/// FIFO of awarded achievements waiting for the notification panel.
		/// </summary>
		List<Achievement> _displayQueue = null;
		AchievementNotificationPanel _notificationPanel = null;
		AchievementPlugPanel _plugPanel = null;
		AchievementListPanel _listPanel = null;

		/// <summary>
		/// Time.time of the last plug eligibility, set far negative so the first check clears the
		/// cooldown.
		/// </summary>
		float _timeSinceLastPlug = 0;
		/// <summary>
		/// Tokens reported by GameManager when the tracker was last reset.
		/// </summary>
		int _ppTokens = 0;
		/// <summary>
		/// Tokens earned from achievements since the last reset.
		/// </summary>
		int _lsTokens = 0;

		bool _eligibleForPPPlug = false;

		/// <summary>
		/// The tracker reset reads GameManager.Instance, so that instance must exist when Instance
		/// is first read.
		/// </summary>
		AchievementManager()
		{
			_timeSinceLastPlug = -1000;
			ResetAchievementTokenTracker();
		}

		public void ShowAchievementList()
		{
			// The panel is created once and then reused until a close callback clears the
			// reference.
			if (_listPanel == null)
			{
				GameObject go = GameObject.Instantiate(GameUI.Instance.achievementListPanel);
				_listPanel = go.GetComponent<AchievementListPanel>();
				_listPanel.SetButtonCallbacks(null, GoToPPFromAchievementList, HideAchievementList);
			}

			// Data is left alone while the panel is mid-transition.
			if (!_listPanel.transistionActive)
			{
				_listPanel.SetData(_achievements.ToArray());
			}

			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementListStart());
		}

		public void GoToPPFromAchievementList()
		{
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementListEnd("launch"));
			_listPanel.Hide(true);
			// Clearing the reference makes the next ShowAchievementList create a fresh panel.
			_listPanel = null;
			GameManager.Instance.GoToPlannetPlanners();
		}

		public void HideAchievementList()
		{
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementListEnd("close"));
			_listPanel.Hide(true);
			_listPanel = null;
		}

		public void DisplayAchievementNotification()
		{
			if (_notificationPanel == null)
			{
				GameObject go = GameObject.Instantiate(GameUI.Instance.achievementNotificationPanel);
				_notificationPanel = go.GetComponent<AchievementNotificationPanel>();
				TakeAchievementFromDisplayQueue();
			}

			// An inactive panel has finished its last toast and can take the next one.
			if (!_notificationPanel.gameObject.activeSelf)
			{
				TakeAchievementFromDisplayQueue();
			}

			CheckForAchievementPlug();
		}

		/// <summary>
		/// Removes the oldest queued achievement and hands it to the panel; an empty queue does
		/// nothing. If the panel is mid-transition, the item is still removed and its data set, but
		/// Show is not called and no start event is logged.
		/// </summary>
		public void TakeAchievementFromDisplayQueue()
		{
			if (_displayQueue.Count > 0)
			{
				Achievement data = _displayQueue[0];
				_displayQueue.RemoveAt(0);

				_notificationPanel.SetAchievementData(data);

				if (!_notificationPanel.transistionActive)
				{
					_notificationPanel.Show();
					AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementToastStart(data.data.id, data.data.title));
				}
			}
		}

		public bool TryShowAchievementPlug(GUIPanel.OnButtonClickedCallback OnReleaseInterruptCallback = null)
		{
			_eligibleForPPPlug = false;
			if (!_eligibleForPPPlug)
			{
				if (OnReleaseInterruptCallback != null) OnReleaseInterruptCallback();
				return false;
			}
			_eligibleForPPPlug = false;
			// The first show creates the panel and wires its buttons; later shows reuse it unless
			// it is mid-transition.
			if (_plugPanel == null)
			{

				SoundManager.Instance.PlaySFX(GameAudio.Instance.PP_Callback_box);

				GameObject go = GameObject.Instantiate(GameUI.Instance.achievementPlugPanel);
				_plugPanel = go.GetComponent<AchievementPlugPanel>();

				_plugPanel.SetOnGoToPPButton(AchievementPlugGoButton);
				_plugPanel.SetInstallPPButton(AchievementPlugInstallButton);
				_plugPanel.SetOnBackButton(AchievementPlugCancelButton);
				_plugPanel.SetOnReleaseInterruptCallback(OnReleaseInterruptCallback);
				_plugPanel.ResetPlugResolver();

				AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PPCallbackStart(_plugPanel.GetPlugType()));
				return true;
			}

			if (!_plugPanel.transistionActive)
			{

				SoundManager.Instance.PlaySFX(GameAudio.Instance.PP_Callback_box);

				_plugPanel.SetOnReleaseInterruptCallback(OnReleaseInterruptCallback);
				_plugPanel.ResetPlugResolver();
				_plugPanel.Show();

				AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PPCallbackStart(_plugPanel.GetPlugType()));
				return true;
			}
			// In every path that returns false, the caller's callback runs at once.
			if (OnReleaseInterruptCallback != null) OnReleaseInterruptCallback();
			return false;
		}

		public void SetAchievementData(EmbeddedGameSharedData data)
		{
			// A new list is built, but its items are the asset objects, so the unlock resets below
			// act on those.
			_achievements = new List<Achievement>(GameAssetData.Instance.achievements);

			foreach (Achievement item in _achievements)
			{
				item.data.unlocked = false;
			}

			_displayQueue = new List<Achievement>();
			// With null data, every achievement stays locked and the queue starts empty.
			if (data == null) return;
            
            foreach (Achievement item in _achievements)
            {
                // Matching is by id, and the first matching saved entry wins. Assets with no saved
                // entry stay locked.
                foreach (AchievementData achievement in data.achievements)
				    if (achievement.id == item.data.id)
				    {
					    item.data.unlocked = achievement.unlocked;
					    break;
				    }
			}
		}

		/// <summary>
		/// The returned array holds each achievement's data object in list order, so its length
		/// equals the achievement count.
		/// </summary>
		public AchievementData[] GetAchievementData()
		{
			AchievementData[] data = new AchievementData[_achievements.Count];

			for (int i = 0; i < data.Length; i++)
			{
				data[i] = _achievements[i].data;
			}

			return data;
		}

		public void ResetAchievementData()
		{
			foreach (Achievement item in _achievements)
			{
				item.data.unlocked = false;
			}
		}

		public void ShowDebug()
		{
			foreach (Achievement item in _achievements)
			{
				Debug.Log(item.data.unlocked + " - " + item.data.description);
			}
		}

		public void SpecialAchievement(AchievementSpecialType specialType)
		{
			// Only Special achievements whose specialType matches are checked; several can be
			// awarded in one call.
			foreach (Achievement item in _achievements)
			{
				if (item.type == AchievementType.Special && item.specialType == specialType)
				{
					if (item.CheckForNewAchievement()) //unique process to each achievement within, check to see if we should show it.
					{
						// The token reward is added before saving, so the saved data is written
						// after the award.
						_lsTokens += item.data.researchTokenReward;
						GameManager.Instance.SaveEmbeddedGameSharedData();
						AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementAwarded(item.data.id, item.data.title));
						_displayQueue.Add(item);

						DisplayAchievementNotification();
					}
				}
			}
		}

		public void CompleteLevelAchievement()
		{
			foreach (Achievement item in _achievements)
			{
				if (item.type == AchievementType.CompleteLevel)
				{
					if (item.CheckForNewAchievement()) //unique process to each achievement within, check to see if we should show it.
					{
						_lsTokens += item.data.researchTokenReward;
						GameManager.Instance.SaveEmbeddedGameSharedData();
						AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementAwarded(item.data.id, item.data.title));
						_displayQueue.Add(item);

						DisplayAchievementNotification();
					}
				}
			}
		}

		public void CompletePackAchievement()
		{
			foreach (Achievement item in _achievements)
			{
				if (item.type == AchievementType.CompletePack)
				{
					if (item.CheckForNewAchievement()) //unique process to each achievement within, check to see if we should show it.
					{
						_lsTokens += item.data.researchTokenReward;
						GameManager.Instance.SaveEmbeddedGameSharedData();
						AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementAwarded(item.data.id, item.data.title));
						_displayQueue.Add(item);

						DisplayAchievementNotification();
					}
				}
			}
		}

		public void LightActuatorAchievement(GameObject actuator)
		{
			foreach (Achievement item in _achievements)
			{
				if (item.type == AchievementType.LightActuatorTurnOn)
				{
					if (item.CheckForNewAchievement(actuator)) //unique process to each achievement within, check to see if we should show it.
					{
						_lsTokens += item.data.researchTokenReward;
						GameManager.Instance.SaveEmbeddedGameSharedData();
						AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementAwarded(item.data.id, item.data.title));
						_displayQueue.Add(item);

						DisplayAchievementNotification();
					}
				}
			}
		}

		public void LightModifierAchievement(GameObject modifier)
		{
			foreach (Achievement item in _achievements)
			{
				if (item.type == AchievementType.LightModifierTouch)
				{
					if (item.CheckForNewAchievement(modifier)) //unique process to each achievement within, check to see if we should show it.
					{
						_lsTokens += item.data.researchTokenReward;
						GameManager.Instance.SaveEmbeddedGameSharedData();
						AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.AchievementAwarded(item.data.id, item.data.title));
						_displayQueue.Add(item);

						DisplayAchievementNotification();
					}
				}
			}
		}

		/// <summary>
		/// Marks the plug as eligible when total tokens reach the threshold and the cooldown has
		/// passed. For example, with 6 reported and 4 earned tokens against a threshold of 10, 10
		/// &gt;= 10 passes. At Time.time 5, 5 - (-1000) = 1005, which clears a 300 second cooldown.
		/// </summary>
		void CheckForAchievementPlug()
		{
			float time = Time.time;
			if ((_ppTokens + _lsTokens) >= GameUI.Instance.achievementOptions.tokensRequiredForPlug
				&& time - _timeSinceLastPlug > GameUI.Instance.achievementOptions.timeToPlug
				&& !_eligibleForPPPlug)
			{
				_timeSinceLastPlug = time;
				_eligibleForPPPlug = true;
			}
		}

		void AchievementPlugGoButton()
		{
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PPCallbackEnd("launch"));
			// The plug panel is hidden but kept, so TryShowAchievementPlug can show it again.
			_plugPanel.Hide(false);
			GameManager.Instance.GoToPlannetPlanners();
		}

		void AchievementPlugInstallButton ()
		{
			_plugPanel.Hide(false);

			Debug.Log("Call to install PP eventually!");
		}

		void AchievementPlugCancelButton()
		{
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.PPCallbackEnd("closed"));
			_plugPanel.Hide(false);
		}
        public void ResetAchievementTokenTracker()
        {
            // Earned tokens restart from zero, while reported tokens come from GameManager.
            _ppTokens = GameManager.Instance.GetPPEGTokens();
            _lsTokens = 0;
        }
        /// <summary>
        /// Same sum that CheckForAchievementPlug compares against its threshold.
        /// </summary>
        public int ResearchTokens()
        {
            return _ppTokens + _lsTokens;
        }
    }
}

/*
 * Shows a scrollable list of achievements with a tally of research tokens earned out of the total
 * on offer. SetData rebuilds the list from an achievement array, and each new item copies its
 * layout fields from the achievementItem template. SetButtonCallbacks wires the play, close and
 * item-click handlers, and the close handler also serves as the outside-click handler. Awake
 * initializes the scroll list before the base Start shows the panel. Update and OnGUI then forward
 * per-frame work to the list, with child rects resolved inside secondaryContainer, which is itself
 * placed inside panelContainer.
 */
using UnityEngine;
using StemFramework.UI;
using PhotonLink.UI;
using StemFramework.Analytics;
using PhotonLink.Data;

namespace PhotonLink.Panels
{
	class AchievementListPanel : GUIPanel
	{
		// Public members
		public GUIItem secondaryContainer;
		public GUIItem gameTitle;
		public GUIImage advisorIcon;
		public GUIItem gameDescription;
		public GUIItem researchTokenCount;
		public VerticalScrollList achievementScrollList;
		public AchievementItem achievementItem;
		public GUIItem playButton;
		public GUIImage closeButton;
		
		/// <summary>
		/// The base class calls this when an x, y or xy transition is set up, so every child rect
		/// stops fluid layout while the container is moved.
		/// </summary>
		protected override void DisableFluidGUI()
		{
			base.DisableFluidGUI();
			secondaryContainer.pRect.isFluid = false;
			gameTitle.pRect.isFluid = false;
			advisorIcon.pRect.isFluid = false;
			gameDescription.pRect.isFluid = false;
			researchTokenCount.pRect.isFluid = false;
			achievementScrollList.scrollContainer.pRect.isFluid = false;
			playButton.pRect.isFluid = false;
			closeButton.pRect.isFluid = false;
		}
		
		/// <summary>
		/// The base class calls this after each transition coroutine ends, which restores fluid
		/// layout for the children.
		/// </summary>
		protected override void EnableFluidGUI()
		{
			base.EnableFluidGUI();
			secondaryContainer.pRect.isFluid = true;
			gameTitle.pRect.isFluid = true;
			advisorIcon.pRect.isFluid = true;
			gameDescription.pRect.isFluid = true;
			researchTokenCount.pRect.isFluid = true;
			achievementScrollList.scrollContainer.pRect.isFluid = true;
			playButton.pRect.isFluid = true;
			closeButton.pRect.isFluid = true;
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			// The list is set up here so it is ready before the base Start shows the panel and
			// before Update or OnGUI first reach it.
			achievementScrollList.Initialize();
		}
		
		protected override void Start()
		{
			base.Start();
		}
		
		public override bool guiEnabled
		{
			get
			{
				return base.guiEnabled;
			}
			set
			{
				base.guiEnabled = value;
				// The base setter only stores the flag, so list items are updated here to match
				// the panel's enabled state.
				achievementScrollList.UpdateItemEnabledStatus(value);
			}
		}
		
		protected override void Update()
		{
			base.Update();
			
			achievementScrollList.Update();
		}
		
		protected override void OnGUI()
		{
			base.OnGUI();
			
			// secondaryContainer is placed inside panelContainer, and the icon, labels and scroll
			// list below are placed inside secondaryContainer.
			GUI.Box(secondaryContainer.pRect.GetRect(panelContainer.pRect), secondaryContainer.label, secondaryContainer.style);
			GUI.Box(advisorIcon.pRect.GetRect(secondaryContainer.pRect), advisorIcon.image, advisorIcon.style);
			GUI.Label(gameTitle.pRect.GetRect(secondaryContainer.pRect), gameTitle.label, gameTitle.style);
			GUI.Label(gameDescription.pRect.GetRect(secondaryContainer.pRect), gameDescription.label, gameDescription.style);
			GUI.Label(researchTokenCount.pRect.GetRect(secondaryContainer.pRect), new GUIContent(researchTokenCount.label), researchTokenCount.style);
			achievementScrollList.Draw(achievementScrollList.scrollContainer.pRect.GetRect(secondaryContainer.pRect), achievementScrollList.scrollContainer.label, achievementScrollList.scrollContainer.style);
			
			// The play and close buttons are placed against panelContainer instead. A click with
			// no callback registered does nothing and logs no analytics event.
			if(GUIUtils.SFXButton(playButton.pRect.GetRect(panelContainer.pRect), playButton.label, playButton.style))
			{
				if (_playButtonClickedCallback != null)
				{
					AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("GoToPlanetPlanners"));
									_playButtonClickedCallback();
				}
			}
			
			if(GUIUtils.SFXButton(closeButton.pRect.GetRect(panelContainer.pRect), closeButton.image, closeButton.style))
			{
				if (_closeButtonClickedCallback != null)
				{
					AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("CloseAchievementList"));
					_closeButtonClickedCallback();
				}
			}
		}
		
		/// <summary>
		/// Resetting and clearing first means each call replaces the list instead of appending to
		/// it. For example, rewards of 10, 20 and 5 with the first and third unlocked give the
		/// label "15/35". An empty array gives "0/0" and an empty list.
		/// </summary>
		public void SetData(Achievement[] achievements)
		{
			achievementScrollList.ResetScrollPosition();
			achievementScrollList.RemoveAll();
			
			int totalTokenCount = 0;
			int researchTokenCount = 0;
			for(int i = 0; i < achievements.Length; i++)
			{
				totalTokenCount += achievements[i].data.researchTokenReward;
				if(achievements[i].data.unlocked)
				{
					researchTokenCount += achievements[i].data.researchTokenReward;
				}
				
				// The achievement supplies each item's data, and the template supplies its layout.
				// The template itself is never added to the list.
				AchievementItem item = new AchievementItem(achievements[i].data);
				item.itemContainer = achievementItem.itemContainer;
				item.title = achievementItem.title;
				item.description = achievementItem.description;
				item.icon = achievementItem.icon;
				item.researchTokenIcon = achievementItem.researchTokenIcon;
				item.researchTokenReward = achievementItem.researchTokenReward;
				
				achievementScrollList.AddItem(item);
			}

			// this. is needed because the local researchTokenCount hides the field of the same
			// name.
			this.researchTokenCount.label = researchTokenCount + "/" + totalTokenCount;
		}
		
		// Button callbacks assigned from outside
		
		private OnButtonClickedCallback _playButtonClickedCallback = null;
		private OnButtonClickedCallback _closeButtonClickedCallback = null;
		
		/// <summary>
		/// Only the close handler is also passed on as the outside-click handler. It fires only
		/// when enableOutsidePanelClickedCallback is set.
		/// </summary>
		public void SetButtonCallbacks(GUIScrollableList.OnItemClicked itemClickedCallback, OnButtonClickedCallback playButtonClickedCallback, OnButtonClickedCallback closeButtonClickedCallback)
		{
			_playButtonClickedCallback = playButtonClickedCallback;
			_closeButtonClickedCallback = closeButtonClickedCallback;
			achievementScrollList.SetItemClickedCallback(itemClickedCallback);
			SetOutsidePanelClickCallback(_closeButtonClickedCallback);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}

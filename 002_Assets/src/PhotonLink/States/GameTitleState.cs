/*
 * Runs the title screen: on entry it plays the space background on its own sound channel, fades
 * in, creates the title panel and wires its start button to fade out toward level selection. It
 * also resets the level index to 0. Touch checks go through the panel while it exists, and exit
 * disposes it.
 */
using UnityEngine;
using StemFramework;
using StemFramework.Sound;
using StemFramework.Analytics;
using PhotonLink.Panels;
using PhotonLink.Data;
using System;

namespace PhotonLink.States
{
	class GameTitleState : PhotonLinkState
	{
		/// <summary>
		/// A fixed channel index, so the background sound can be played and its volume set through
		/// the same channel.
		/// </summary>
		private const int GT_AUDIO_CHANNEL = 2;
		
		private GameTitlePanel _gameTitlePanel;

		public override void OnEnter ()
		{	
			base.OnEnter ();

			BeamBot.Instance.RequestTitleState();
			
			SoundManager.Instance.PlaySFXChannel(GT_AUDIO_CHANNEL, GameAudio.Instance.spaceBackground, 1.0f, true, 0.0f );
			SoundManager.Instance.SetSFXChannelVolume(GT_AUDIO_CHANNEL, 1.0f);
			
			GameManager.Instance.FadeFromColor(null, PanelAnimationType.custom2);

			GameObject gameTitlePanelObj = UnityEngine.Object.Instantiate(GameUI.Instance.gameTitlePanel);
			_gameTitlePanel = gameTitlePanelObj.GetComponent<GameTitlePanel>();
			// Runs on button press, after OnEnter has finished, and passes RequestLevelSelectState
			// to the fade as its callback.
			_gameTitlePanel.SetStartCallback(delegate() {
				//Log analytics
				AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ButtonPress("Play"));
	
				SoundManager.Instance.PlaySFX(GameAudio.Instance.clickSFX, 1.0f);
				
				GameManager.Instance.FadeToBlack(GameManager.Instance.RequestLevelSelectState, PanelAnimationType.custom2);
			});
			
			//Make sure we reset level to level 1
			GameManager.Instance.CurrentLevelIndex = 0;
			
			GameManager.Instance.CurrentScreen = "Intro";
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ScreenShowed());
		}
		
		public override void Update ()
		{
			base.Update ();
		}
		
		public override void OnGUIUpdate ()
		{
			base.OnGUIUpdate ();
		}
		
		public override bool IsTouchOnInteractableGUI (Vector3 position)
		{
			// Returns false when no panel exists, as after OnExit.
			if(_gameTitlePanel != null) {
				return _gameTitlePanel.IsTouchOnInteractableGUI(position);
			}
			
			return false;
		}
		
		public override void OnExit ()
		{	
			//Clean up resources
			if(_gameTitlePanel != null) {
				_gameTitlePanel.Dispose();
				// Clearing the field stops a second OnExit from disposing the panel again.
				_gameTitlePanel = null;
			}
			BeamBot.Instance.RequestNullState();
			
			base.OnExit ();
		}

	}
}

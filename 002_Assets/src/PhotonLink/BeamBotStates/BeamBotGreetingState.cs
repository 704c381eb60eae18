/*
 * Greets the player and shows the current level's tutorial animation, if the level has one, under
 * the bot's tutorial hook. Update plays one random talking clip when the tutorial starts playing.
 * It starts the exit to idle only after both the greeting clip and the tutorial have finished.
 * Exit stops the sound channel and destroys the tutorial object.
 */
using UnityEngine;
using PhotonLink.Data;
using StemFramework.Sound;
using StemFramework.Analytics;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotGreetingState : BeamBotState 
	{
		private const int TUTORIAL_LOOPS = 1;

		private GameObject _tutorial = null;
		private Animation _tutorialAnimation = null;
		private bool _tutorialAnimationComplete = false;

		private bool _cueTutorialSoundFlag = false;

		public override void OnEnter() 
		{
			base.OnEnter();
			SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_greeting);
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.greetingAnimation);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);

			InstantiateTutorial();
		}

		public override void Update() 
		{
			base.Update();

			// See if Image has started animation
			if(!_cueTutorialSoundFlag && _tutorialAnimation != null && _tutorialAnimation.isPlaying)
			{
				int index = Random.Range(0, GameAudio.Instance.beambot_talking.Length);
				SoundManager.Instance.PlaySFXChannel(BeamBot.Instance.dedicatedAudioChannel, GameAudio.Instance.beambot_talking[index]);
				_cueTutorialSoundFlag = true;
			}

			// Check On tutorial Animation Complete
			if(_tutorialAnimation != null && !_tutorialAnimation.isPlaying)
			{
				_tutorialAnimationComplete = true;
			}

			// Transition out when animations are finished
			if(BeamBot.Instance.CheckForAnimationComplete() && _tutorialAnimationComplete && !_inPreExitTransition) 
			{
				BeamBot.Instance.StartCoroutine(PreExitSequence(BeamBot.Instance.RequestIdleState));
			} 
		}

		/// <summary>
		/// True only for the levelComplete reaction.
		/// </summary>
		public override bool HasPriorityOverReaction(BotReactions botReaction) 
		{
			return (botReaction == BotReactions.levelComplete);
		}

		private void InstantiateTutorial()
		{
			// Marked complete up front so that a level with no tutorial returns here without
			// holding up the exit in Update.
			_tutorialAnimationComplete = true;

			GameObject tutorialToLoad = GameManager.Instance.CurrentLevel.tutorial;
			if(tutorialToLoad == null) 
			{
				return;
			}
			_tutorialAnimationComplete = false;
			// The copy is parented to the hook with zero local position and rotation and unit
			// scale, so it sits exactly on the hook.
			_tutorial = Object.Instantiate(tutorialToLoad);
			_tutorial.transform.parent = BeamBot.Instance.tutorialHook.transform;
			_tutorial.transform.localPosition = Vector3.zero;
			_tutorial.transform.localEulerAngles = Vector3.zero;
			_tutorial.transform.localScale = new Vector3(1f, 1f, 1f);

			_tutorialAnimation = _tutorial.GetComponent<Animation>();
			_tutorialAnimation.wrapMode = WrapMode.Once;

			// Log Tutorial Shown
			AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.TutorialImageShowed(false, _tutorial.name));

			// Queues the prefab's default clip TUTORIAL_LOOPS times back to back; with the value 1
			// it plays once.
			for(int x = 0; x < TUTORIAL_LOOPS; x++)
			{
				_tutorialAnimation.PlayQueued(_tutorialAnimation.clip.name);
			}
		}
		private void RemoveTutorial()
		{
			Object.Destroy(_tutorial);

			_tutorial = null;
			_tutorialAnimation = null;
		}

		public override void OnExit()
		{
			SoundManager.Instance.StopSFXChannel(BeamBot.Instance.dedicatedAudioChannel);

			RemoveTutorial();
		}
	}
}

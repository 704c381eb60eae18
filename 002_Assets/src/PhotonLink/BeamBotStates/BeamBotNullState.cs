/*
 * Hides the bot: entry stops its coroutines, clears its face and deactivates it, and exit
 * reactivates it.
 */
using UnityEngine;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotNullState : BeamBotState
	{
		public override void OnEnter() 
		{			
			base.OnEnter();
			BeamBot.Instance.StopAllCoroutines();
			BeamBot.Instance.SetFace(null);
			BeamBot.Instance.beamBot.SetActive(false);
		}	

		public override void OnExit()
		{
			base.OnExit();
			BeamBot.Instance.beamBot.SetActive(true);
		}
	}
}

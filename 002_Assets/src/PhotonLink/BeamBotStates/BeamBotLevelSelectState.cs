/*
 * Moves the bot along the current pack's waypoint path on the level select screen. Entry shrinks
 * the bot, sets yaw to 180, copies the waypoint positions into _path and loops the level select
 * clip. MoveToLevel snaps the bot to a level's waypoint. FollowPath walks there one segment at a
 * time, tracking a fractional _pathPosition and turning through GetLookDirection. A newer move
 * cancels a running walk through _pathPriority, and exit stops every coroutine on the bot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PhotonLink.Data;

namespace PhotonLink.BeamBotStates
{
	public class BeamBotLevelSelectState : BeamBotState
	{
		private const float _TURN_BUFFER = 0.3f;
		private const float _TURN_THRESHOLD = 1.2f;

		private Quaternion _lastEuler 	= Quaternion.identity;
		private Quaternion _curEuler 	= Quaternion.identity;
		private Quaternion _nextEuler 	= Quaternion.identity;

		private List<Vector3> _path = new List<Vector3>();
		private float _pathPosition = 0f;
		/// <summary>
		/// Each move increments this; a running FollowPath quits once the value no longer matches
		/// the one it took.
		/// </summary>
		private int _pathPriority = 0;

		private float _speed = 5f;

		public bool inTransit
		{
			get;
			private set;
		}

		public override void OnEnter() 
		{
			base.OnEnter();
			inTransit = false;
			BeamBot.Instance.transform.localScale = new Vector3(.4f, .4f, .4f);
			BeamBot.Instance.transform.eulerAngles = new Vector3(0f, 180f, 0f);
			BeamBot.Instance.AdjustBeamBotParticleOutput();

			BeamBot.Instance.SetFace(BeamBot.Instance.idleFace);

			AssemblePath();

			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.levelSelectAnimation);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Loop;
		}

		/// <summary>
		/// Also bumps _pathPriority, so any FollowPath in progress stops at its next frame check.
		/// </summary>
		public void MoveToLevel(int toLevel)
		{
			int point = LevelToWaypointIndex(toLevel);
			BeamBot.Instance.beamBot.transform.rotation = GetLookDirection(_path[point], _path[point+1]);
			BeamBot.Instance.beamBot.transform.position = _path[point];
			_pathPosition = point;
			_pathPriority++;
		}

		public IEnumerator FollowPath(int toLevel)
		{
			if(_path.Count == 0)
			{
				inTransit = false;
				yield break;
			}

			int priority = ++_pathPriority;

			int toPosition = LevelToWaypointIndex(toLevel);
			int direction = toPosition >= _pathPosition ? 1 : -1;
			// Progress inside a segment is kept. At 2.4 going forward, start is 2 and the first
			// segment begins 40% in. Going back, start is 3 and segment 3 to 2 begins 60% in,
			// which is the same spot.
			int start = direction > 0 ? Mathf.FloorToInt(_pathPosition) : Mathf.CeilToInt(_pathPosition);
			float negativeNudge = Mathf.Abs(_pathPosition - start); 

			inTransit = true;
			_curEuler = GetLookDirection(_path[start], _path[start+direction]);

			for(int x = start; x != toPosition; x += direction)
			{
				float distance = Vector3.Distance(_path[x], _path[x + direction]);
				float travelTime = distance / _speed;
				float trackedTime = 0f + negativeNudge * travelTime;
				float percent = 0f;

				_lastEuler = _curEuler;

				_curEuler = GetLookDirection(_path[x], _path[x + direction]);

				// _nextEuler only changes when a waypoint exists two steps ahead; otherwise it
				// keeps the previous heading.
				if(x + 2 * direction < _path.Count && x + 2 * direction >= 0)
				{
					_nextEuler = GetLookDirection(_path[x + direction], _path[x + 2 * direction]);
				}
				BeamBot.Instance.beamBot.transform.rotation = _curEuler;
				// Turns blend over the first and last euleThreshold seconds of a segment, capped
				// at half the travel time so the two windows never overlap. A 1-unit segment at
				// speed 5 takes 0.2 s, which gives 0.1 s.
				float euleThreshold = Mathf.Min(_TURN_BUFFER, travelTime / 2f); 

				BeamBot.Instance.beamBot.transform.rotation = Quaternion.Lerp(_lastEuler, _curEuler, 0.5f);
				while(trackedTime < travelTime)
				{
					if(priority != _pathPriority)
					{
						yield break;
					}
					yield return null;

					if(trackedTime < euleThreshold)
					{
						// The weight runs from 0.5 at the segment start to 1 at euleThreshold,
						// finishing the half-turn begun at the previous waypoint.
						var euleTween = Quaternion.Lerp(_lastEuler, _curEuler, (trackedTime + euleThreshold) / (euleThreshold * 2f));
						BeamBot.Instance.beamBot.transform.rotation = euleTween;
					}
					else
					{
						BeamBot.Instance.beamBot.transform.rotation = _curEuler;
					}
					trackedTime += Time.deltaTime;
					percent = trackedTime / travelTime;
					BeamBot.Instance.transform.position = Vector3.Lerp(_path[x], _path[x + direction], percent);
					_pathPosition = x + percent * direction;

					var timeLeft = travelTime - trackedTime;
					if(timeLeft < euleThreshold)
					{
						// This mirrors the entry blend: full _curEuler with euleThreshold left,
						// and halfway to _nextEuler on arrival.
						var euleTween = Quaternion.Lerp(_nextEuler, _curEuler, (timeLeft + euleThreshold) / (euleThreshold * 2f));
						BeamBot.Instance.beamBot.transform.rotation = euleTween;
					}
				}

				BeamBot.Instance.transform.position = _path[x + direction];
				_pathPosition = x + direction;
				// Snapping to the exact waypoint and the halfway heading matches where the next
				// segment's blend starts.
				BeamBot.Instance.beamBot.transform.rotation = Quaternion.Lerp(_nextEuler, _curEuler, 0.5f);

				negativeNudge = 0f;
			}
			_pathPriority--;
			inTransit = false;
		}

		public void AssemblePath()
		{
			_path = new List<Vector3>();

			for(int x = 0; x < GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].wayPointPath.wayPoints.Length; x++)
			{
				BeamBotWaypoint point = GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].wayPointPath.wayPoints[x];
				_path.Add(point.position);
			}
		}

		/// <summary>
		/// Returns the index of the levelIndex-th level waypoint, counting from 0, or 0 if there
		/// are too few. For types path, level, path, level and levelIndex 1, it returns 3.
		/// </summary>
		private int LevelToWaypointIndex(int levelIndex)
		{
			int count = -1;
			for(int x = 0; x < GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].wayPointPath.wayPoints.Length; x++)
			{
				BeamBotWaypoint point = GameAssetData.Instance.gameLevelData.packs[GameManager.Instance.CurrentPackIndex].wayPointPath.wayPoints[x];
				if(point.wayPointType == WaypointType.level)
				{
					count++;
				}
				if(count == levelIndex)
				{
					return x;
				}
			}
			return 0;
		}

		/// <summary>
		/// Picks a heading from the dominant axis of the step, using a ratio above 1.2 as dominant.
		/// Mainly right gives yaw 135, mainly left gives 225, and otherwise yaw is 180. Mainly up
		/// gives pitch -45 with yaw 0, and mainly down gives pitch 45. From (0,0) to (3,1) the
		/// ratio is 3, so yaw is 135 and pitch is 0.
		/// </summary>
		private Quaternion GetLookDirection(Vector3 from, Vector3 to)
		{
			Vector3 euler = Vector3.zero;
			float width = Mathf.Abs(to.x - from.x);
			float height = Mathf.Abs(to.y - from.y);
			if(to.x - from.x > 0f && width / height > _TURN_THRESHOLD)
			{
				euler.y = 135f;
			}
			else if(to.x - from.x < 0f && width / height > _TURN_THRESHOLD)
			{
				euler.y = 225f;
			}
			else
			{
				euler.y = 180f;
			}
			if(to.y - from.y > 0f && height / width > _TURN_THRESHOLD)
			{
				euler.x = -45f;
				euler.y = 0;
			}
			else if(to.y - from.y < 0f && height / width > _TURN_THRESHOLD)
			{
				euler.x = 45f;
			}
			else
			{
				euler.x = 0f;
			}
			return Quaternion.Euler(euler.x, euler.y, euler.z);
		}

		public void ActivateBeacon()
		{
			BeamBot.Instance.beamBot.transform.eulerAngles = new Vector3(0f, 180f, 0f);
			BeamBot.Instance.beamBotAnimation.CrossFade(BeamBot.Instance.beaconActivateAnimation);
			BeamBot.Instance.beamBotAnimation.wrapMode = WrapMode.Once;
		}

		public override void OnExit()
		{
			base.OnExit();
			inTransit = false;
			BeamBot.Instance.StopAllCoroutines();
		}
	}
}

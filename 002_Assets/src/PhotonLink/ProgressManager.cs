using UnityEngine;
using StemFramework.Utils;

namespace PhotonLink {
	//this class and singleton helps to save the progress for all the levels. 
	class ProgressManager {
		/// <summary>
		/// Appended to bundleId to form the storage name. Load and Save must build it the same way,
		/// and changing it orphans existing saves.
		/// </summary>
		const string _PROGRESS_FILENAME = "_LightSmith";

		//this holds the singleton.
		static ProgressManager _instance = null;

		public Data.PhotonLinkProgressData progressData { get; private set; }

		public static ProgressManager Instance {
			get {
				//instantiate it if it has not been yet.
				if (_instance == null) {
					_instance = new ProgressManager ();
				}
				return _instance;
			}
		}

		// Make the constructor private.
		private ProgressManager () {
		}

		/// <summary>
		/// Initialize the progress data by loading it from PII storage.
		/// If it does not exist, it creates it. If there are mismatches with the
		/// number of known levels, it resets the progress data and saves.
		/// </summary>
		public void Initialize () {
			//load any existing data.
			Data.PhotonLinkProgressData progress = PIIStorage.Load<Data.PhotonLinkProgressData> (
				                                      Data.GameAssetData.Instance.bundleId + _PROGRESS_FILENAME,
				                                      Data.GameAssetData.Instance.bundleId);

			//if there is no data or if the existing data is not the right size, create a new progress data object..
			if (progress == null || progress.levelProgressData.Keys.Count != Data.GameAssetData.Instance.gameLevelData.levels.Length) {
				// Also reached when the stored level count differs from the known levels, so
				// PlaythroughStart is logged then too.
				progressData = new Data.PhotonLinkProgressData ();
				progressData.Initialize (progress);
				// Saving at once means the next launch loads a matching level count and skips this
				// branch.
				Save ();

				//we know that the user has never played before. yet.
				var analyticsEvent = Data.AnalyticsEventList.Instance.PlaythroughStart();
				StemFramework.Analytics.AnalyticsManager.Instance.LogEvent (analyticsEvent);
			} else {
				//we can use that data.
				progressData = progress;
			}
		}

		/// <summary>
		/// Saves this instance.
		/// </summary>
		public void Save () {
			//simple save. 
			PIIStorage.Save<Data.PhotonLinkProgressData> (Data.GameAssetData.Instance.bundleId + _PROGRESS_FILENAME, progressData,
				Data.GameAssetData.Instance.bundleId);
		}

        //unlocks all levels by setting the unlocked flag.
        public void UnlockAllLevels()
        {
            foreach (var lvl in Data.GameAssetData.Instance.gameLevelData.levels)
            {
                // Requires Initialize to have run, since progressData is null before it and after
                // Destroy.
                progressData.GetProgressData(lvl.levelNumber).unlocked = true;
            }

            Save();
        }

        //resets all levels to start from scratch.
        public void ResetAllLevels()
        {
            foreach (var lvl in Data.GameAssetData.Instance.gameLevelData.levels)
            {
                var progressData = this.progressData.GetProgressData(lvl.levelNumber);
                // Reverts to each level's default unlock state rather than false, so levels open
                // from the start stay playable.
                progressData.unlocked = lvl.isUnlocked;
                progressData.goalSetCompleted = false;
                progressData.playCount = 0;
                progressData.completedCount = 0;
            }

            Save();
        }

		/// <summary>
		/// Destroy this instance.
		/// </summary>
		public void Destroy () {
			progressData = null;
			_instance = null;
		}
	}
}

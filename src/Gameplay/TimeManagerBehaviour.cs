/*
 * Sets Time.timeScale and the audio master pitch each frame from a base value and a set of
 * temporary multipliers sorted by priority. Each multiplier eases in and out on real time and
 * removes itself after its duration, so time scaling does not change how long it lasts. Pausing
 * stops this and nearly halts time. Unpausing hands the time scale back to the wave controller.
 */
using UnityEngine;
using System.Collections.Generic;
using Audio;
using Gameplay.Clays;
using Common.Utils;

namespace Gameplay {
	public class TimeManagerBehaviour : MonoBehaviourSingleton<TimeManagerBehaviour> {

		public const int PRIORITY_ANGRY_SLOW_MO = 2;
		public const int PRIORITY_DEATH_STOP = 3;

		[System.Serializable]
		public class TimeScaleMultiplierInfo {
			public float multiplier = 1;
			public float realTimeDuration = 1;
			public float realTimeEaseInDuration = .2f;
			public float realTimeEaseOutDuration = .2f;
			[Range(0, 1)]
			public float replacePower = 0;

			[HideInInspector]
			public uint priority;
			[HideInInspector]
			public float currentPriority;
			[HideInInspector]
			public float startTime;
			[HideInInspector]
			public float currentMultiplier;
			[HideInInspector]
			public float currentReplacePower;

			/// <summary>
			/// Copies only the configurable fields, so a serialized template can be added more than
			/// once. priority stays 0 and must be set before AddTimeScaleMultiplier.
			/// </summary>
			public TimeScaleMultiplierInfo ShallowCopyWithBaseParameters() {
				TimeScaleMultiplierInfo info = new TimeScaleMultiplierInfo();
				info.multiplier = multiplier;
				info.realTimeDuration = realTimeDuration;
				info.realTimeEaseInDuration = realTimeEaseInDuration;
				info.realTimeEaseOutDuration = realTimeEaseOutDuration;
				info.replacePower = replacePower;
				return info;
			}

			public void RewindToEaseOut() {
				// Shifts the start so that elapsed equals realTimeDuration minus the ease-out,
				// which makes the multiplier begin easing out at once.
				startTime = Time.realtimeSinceStartup - (realTimeDuration - realTimeEaseOutDuration);
			}
		}

		private bool paused = false;

		private SortedDictionary<float, TimeScaleMultiplierInfo> timeScaleMultipliersInfos = new SortedDictionary<float, TimeScaleMultiplierInfo> ();

		public bool pause {
			get { return paused; }
			set {
				paused = value;

				if(paused) {						
					Time.timeScale = 0.00000001f;
					PausableAnimatorBehaviour.PauseAll ();
					SoundsManagerBehaviour.get.masterPitch = 1;
				} else {
					WaveControllerBehaviour.get.RefreshTimeScale ();
					PausableAnimatorBehaviour.UnpauseAll ();
				}
					
			}
		}

		public void AddTimeScaleMultiplier(TimeScaleMultiplierInfo info) {
			info.currentPriority = info.priority;
			// Equal priorities are nudged upward: a second priority-2 entry is stored at 2.001 and
			// applies after the first.
			while(timeScaleMultipliersInfos.ContainsKey(info.currentPriority)) {
				info.currentPriority += .001f;
			}
			this.timeScaleMultipliersInfos.Add (info.currentPriority, info);
			info.startTime = Time.realtimeSinceStartup;
		}

		public void ForceRemoveTimeScaleMultiplier(TimeScaleMultiplierInfo info) {
			this.timeScaleMultipliersInfos.Remove (info.currentPriority);
		}

		void Update() {
			if (paused)
				return;

			// Multipliers apply in ascending priority, each easing in and out on real time; one is
			// dropped once its duration has passed. A zero ease duration counts as full weight.
			float scale = TimeScaleHelper.value;
			// The loop iterates over a copy because finished multipliers are removed from the
			// dictionary inside it.
			foreach(TimeScaleMultiplierInfo info in new List<TimeScaleMultiplierInfo>(timeScaleMultipliersInfos.Values)) {
				float elapsed = Time.realtimeSinceStartup - info.startTime;
				if(elapsed >= info.realTimeDuration) {
					ForceRemoveTimeScaleMultiplier(info);
					continue;
				}
				// Example: duration 1, ease-in and ease-out 0.2, and 0.1 s elapsed give a weight
				// of min(1, 0.5, 4.5) = 0.5, so a multiplier of 0.2 becomes 0.6.
				float weight = Mathf.Min(1,
					info.realTimeEaseInDuration > 0 ? elapsed / info.realTimeEaseInDuration : 1,
					info.realTimeEaseOutDuration > 0 ? (info.realTimeDuration - elapsed) / info.realTimeEaseOutDuration : 1);
				info.currentMultiplier = Mathf.Lerp(1, info.multiplier, weight);
				info.currentReplacePower = info.replacePower * weight;
				// A replacePower of 0 multiplies what the lower priorities made, 1 replaces it.
				scale = Mathf.Lerp(scale * info.currentMultiplier, info.currentMultiplier, info.currentReplacePower);
			}
			Time.timeScale = scale;
			// The pitch follows the scale but never drops below the configured minimum.
			SoundsManagerBehaviour.get.masterPitch = Mathf.Max(GlobalConfigurationBehaviour.get.audioTimeScaleToPitchMin, scale);
		}
	}
}

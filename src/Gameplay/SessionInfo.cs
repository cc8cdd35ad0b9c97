/*
 * Static counters for the current session. Clear resets all of them. ClearWaveStats keeps wave and
 * totalScore, so the score carries across waves.
 */
using UnityEngine;

namespace Gameplay {
	public static class SessionInfo {

		public static uint wave;
		public static uint shotsFired;
		public static uint claysOnWave;
		public static uint claysKilled;
		public static float accuracy;

		public static uint totalScore;

		public static void Clear() {
			wave = 0;
			claysOnWave = 0;
			claysKilled = 0;
			totalScore = 0;
			accuracy = 0;
			shotsFired = 0;
		}

		public static void ClearWaveStats() {			
			claysKilled = 0;
			accuracy = 0;
			claysOnWave = 0;
			shotsFired = 0;
		}
	}
}

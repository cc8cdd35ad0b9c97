/*
 * Serializable settings for one wave: a few scalar values plus eight curves, which can also be
 * read and written by numeric id.
 */
using UnityEngine;

namespace Gameplay {
	[System.Serializable]
	public class WaveInfo {

		public int seriesInWave;
		public int playerPosition;
		public float timeScale;
		public float xRotationAngle;
		public float maxYRotationAngle;
		public float sideMaxYRotationAngle;
		/// <summary>
		/// Each default curve runs from key time 0 to key time 5; this one goes from 2 to 7.
		/// </summary>
		public AnimationCurve seriesSizeCurve = AnimationCurve.EaseInOut (0, 2, 5, 7);
		public AnimationCurve throwerTypeCurve = AnimationCurve.EaseInOut (0, 0, 5, 0);
		public AnimationCurve forceMinCurve = AnimationCurve.EaseInOut (0, 280, 5, 320);
		public AnimationCurve forceMaxCurve = AnimationCurve.EaseInOut (0, 280, 5, 320);
		public AnimationCurve massMinCurve = AnimationCurve.EaseInOut (0, 0.8f, 5, 1.2f);
		public AnimationCurve massMaxCurve = AnimationCurve.EaseInOut (0, 0.8f, 5, 1.2f);
		public AnimationCurve delayMinCurve = AnimationCurve.EaseInOut (0, .1f, 5, 1);
		public AnimationCurve delayMaxCurve = AnimationCurve.EaseInOut (0, .1f, 5, 1);

		/// <summary>
		/// Ids 0 to 7 follow the field order above, and any other id returns null.
		/// </summary>
		public AnimationCurve GetAnimationCurveByID(int id) {
			switch(id) {
			case 0: return seriesSizeCurve;
			case 1: return throwerTypeCurve;
			case 2: return forceMinCurve;
			case 3: return forceMaxCurve;
			case 4: return massMinCurve;
			case 5: return massMaxCurve;
			case 6: return delayMinCurve;
			case 7: return delayMaxCurve;
			default: return null;
			}
		}

		/// <summary>
		/// Mirrors GetAnimationCurveByID. Any id outside 0 to 7 is ignored without error.
		/// </summary>
		public void SetAnimationCurveByID(int id, AnimationCurve curve) {
			switch(id) {
			case 0: seriesSizeCurve = curve; break;
			case 1: throwerTypeCurve = curve; break;
			case 2: forceMinCurve = curve; break;
			case 3: forceMaxCurve = curve; break;
			case 4: massMinCurve = curve; break;
			case 5: massMaxCurve = curve; break;
			case 6: delayMinCurve = curve; break;
			case 7: delayMaxCurve = curve; break;
			}
		}
	}
}

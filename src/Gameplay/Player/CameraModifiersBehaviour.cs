/*
 * Builds the camera's rotation from a base rotation and a set of modifiers, each of which keeps
 * its own currentRotation. OnGUI runs at most 50 times per real second; it updates every enabled
 * modifier, blends their rotations over the base in array order (each by its power), then sets the
 * transform. Gameplay calls start the tap rotation, the shakes and the death effects. The random
 * rotation modifier is restarted whenever its lerp ends, so the camera keeps drifting. The lerp
 * modifiers produce nothing until SetBaseRotation gives them a starting rotation.
 */
using UnityEngine;

namespace Gameplay.Player {
	#region Modifiers
	
	[System.Serializable]
	public abstract class CameraModifier {
		public bool alwaysEnabled;
		[Range(0, 1.0f)] public float power = 0.5f;
		[Range(0, 2.0f)] public float duration = 0.1f;
		
		[HideInInspector] public bool enabled;
		[HideInInspector] public Quaternion currentRotation = Quaternion.identity;
		protected Quaternion baseRotation;
		
		/// <summary>
		/// Starting this far in the past makes HasEnded true from the outset, because real time
		/// starts at zero and duration is at most 2.
		/// </summary>
		protected float lerpStartTime = -5.0f;
		protected Quaternion? fromRotation;

		protected Quaternion? toRotation;

		public void SetBaseRotation(Quaternion rotation) {
			currentRotation = rotation;
			fromRotation = currentRotation;
			
			baseRotation = rotation;
			// Modifiers not flagged alwaysEnabled are switched off until they are started again.
			enabled = alwaysEnabled;
		}
		
		public abstract void Update (float time);

		public bool HasEnded(float time) {
			return time > lerpStartTime + duration;
		}
	}
	
	[System.Serializable]
	public class LerpCameraModifier : CameraModifier {

		public void StartLerpFromLastTargetTo(Quaternion rotation) {
			if (toRotation != null) {
				// Lerps from the previous target, not from the point the last lerp had reached.
				// With no earlier target, it starts from the rotation set by SetBaseRotation.
				fromRotation = toRotation.Value;
			}
			lerpStartTime = Time.realtimeSinceStartup;
			toRotation = rotation;
			enabled = true;
		}
		
		public void StartLerpFromBaseTo(Quaternion rotation) {
			fromRotation = baseRotation;
			lerpStartTime = Time.realtimeSinceStartup;
			toRotation = rotation;
			enabled = true;
		}

		public override void Update(float time) {
			if (fromRotation != null && toRotation != null) {
				// E.g. with a duration of 0.1, 0.05 s after the start gives 0.5, which is halfway
				// along.
				float percentage = Mathf.Clamp((time - lerpStartTime)/duration, 0, 1);
				currentRotation = Quaternion.Slerp(fromRotation.Value, toRotation.Value, percentage);
				if (!alwaysEnabled) {
					if (percentage >= 1) {
						enabled = false;
					}
				}
			}	
		}
	}

	[System.Serializable]
	public class ShakeCameraModifier : CameraModifier {
		[Range(0, 1.0f)] public float shakeFactor = 0.2f;
		
		public void StartShake() {
			lerpStartTime = Time.realtimeSinceStartup;
			enabled = true;
		}

		public override void Update(float time) {
			if (!HasEnded(time)) {
				float percentage = 1.0f - Mathf.Clamp((time - lerpStartTime) / duration, 0, 1);
				// Strength fades from shakeFactor to zero. With 0.2, the rotation moves 20% toward
				// a fresh random rotation at the start and 10% halfway through.
				currentRotation = Quaternion.Slerp(baseRotation, Random.rotation, shakeFactor * percentage);
				if (percentage <= 0) {
					enabled = false;
				}
			} else {
				enabled = false;
			}
		}
	}

	[System.Serializable]
	public class ConstRotationCameraModifier : CameraModifier {
		public float angle = 30.0f;

		public void Initialize() {
			// Rolls the base rotation by angle degrees about the forward axis. It is computed
			// once, so it reflects the base rotation at the time of the call.
			currentRotation = baseRotation * Quaternion.AngleAxis(angle, Vector3.forward);
		}
		
		public override void Update(float time) {
			// nothing to update
		}
	}
	#endregion
	
	public class CameraModifiersBehaviour : MonoBehaviour {
		public LerpCameraModifier tapRotateModifier;
		public ShakeCameraModifier tapScreenShakeModifier;
		public ShakeCameraModifier holdScreenShakeModifier;
		public LerpCameraModifier randomRotationModifier;

		public ConstRotationCameraModifier deathConstRotateModifier;
		public ShakeCameraModifier deathShakeModifier;
		
		private Quaternion baseRotation = Quaternion.identity;
		private CameraModifier[] modifiers;

		private Animator animator;

		private float lastOnGUIUpdate;
		
		private void Awake() {
			// Order matters, because each enabled modifier is blended onto the result of the ones
			// before it.
			modifiers = new CameraModifier[] {
				tapRotateModifier,
				tapScreenShakeModifier,
				holdScreenShakeModifier,
				randomRotationModifier,

				deathConstRotateModifier,
				deathShakeModifier
			};
			
			animator = GetComponent<Animator>();
		}

		public void SetBaseRotation(Quaternion rotation) {
			baseRotation = rotation;
			foreach (var modifier in modifiers) {
				modifier.SetBaseRotation(rotation);
			}
		}

		public void RotateTowardsHitPoint(Vector3 hitPoint) {
			// Keeps the camera's current up axis while aiming at the hit point.
			Quaternion desiredRotation = Quaternion.LookRotation((hitPoint - transform.position).normalized, transform.up);
			tapRotateModifier.StartLerpFromLastTargetTo(desiredRotation);
		}

		public void ShotShake() {
			tapScreenShakeModifier.StartShake();
			animator.SetTrigger("Short Shoot");
		}

		public void DeathShake() {
			deathShakeModifier.StartShake();
		}

		public void StartDeathRotation() {
			deathConstRotateModifier.Initialize();
			deathConstRotateModifier.enabled = true;
		}

		public void StopDeathRotation() {
			deathConstRotateModifier.enabled = false;
		}
		
		// OnGUI acts as an update, so the camera's rotation is not used in the current frame.
		private void OnGUI() {
			// Throttles updates to one every 1/50 s of unscaled time.
			if (Time.realtimeSinceStartup < lastOnGUIUpdate + 1.0F/50.0f) {
				return;
			}
			lastOnGUIUpdate = Time.realtimeSinceStartup;
			
			Quaternion desiredRotation = baseRotation;
			foreach (CameraModifier modifier in modifiers) {
				if (modifier.enabled) {
					modifier.Update(Time.realtimeSinceStartup);
					// A power of 0.5 moves the rotation halfway from the blend so far toward this
					// modifier's rotation.
					desiredRotation = Quaternion.Lerp(desiredRotation, modifier.currentRotation, modifier.power);
				}
			}
			transform.rotation = desiredRotation;

			
			UpdateRandomRotationModifier();
		}

		private void UpdateRandomRotationModifier() {
			if (randomRotationModifier.HasEnded(Time.realtimeSinceStartup)) {
				// Picks a target a third of the way from the base toward a random rotation;
				// starting the lerp also enables the modifier.
				Quaternion desiredRotation = Quaternion.Lerp(baseRotation, Random.rotation, 0.33f);
				randomRotationModifier.StartLerpFromLastTargetTo(desiredRotation);
			}
		}
	}
}

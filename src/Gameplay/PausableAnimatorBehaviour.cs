/*
 * Keeps a static registry of every Animator that carries this component, so PauseAll can disable
 * the enabled ones and UnpauseAll can re-enable just those.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay {
	[RequireComponent(typeof(Animator))]
	public class PausableAnimatorBehaviour : MonoBehaviour {
		private static List<Animator> pausables = new List<Animator>();
		private static List<Animator> paused 	= new List<Animator>();

		private Animator animator;
		
		public static void PauseAll() {
			foreach(Animator a in pausables) {
				// Animators that are already disabled are not recorded, so UnpauseAll leaves them
				// off.
				if (a.enabled) {
					a.enabled = false;
					paused.Add(a);
				}
			}
		}
		
		public static void UnpauseAll() {
			foreach(Animator a in paused) {
				a.enabled = true;
			}
			paused.Clear();
		}

		private void Awake() {
			animator = GetComponent<Animator>();
			pausables.Add(animator);
		}

		private void OnDestroy() {
			pausables.Remove(animator);
			paused.Remove(animator);
		}
	}
}

/*
 * Throws one series of clays. StartSpawning takes the series size from WaveControllerBehaviour and
 * picks the side or rear spawner group by throwerType. FixedUpdate then fires a random spawner of
 * that group each time a random delay runs out, until the series is used up.
 * WaveControllerBehaviour fills the public tuning fields before each series and polls isSpawning
 * and AllClaysDown to learn when the series is over.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay.Clays {
	public class SpawnersControllerBehaviour : MonoBehaviourSingleton<SpawnersControllerBehaviour> {
		public ClaysSpawnerBehaviour[] fromSidesSpawners;
		public ClaysSpawnerBehaviour[] fromBehindSpawners;
		
		/// <summary>
		/// StartSpawning picks the group by the sign of this value: zero or more throws from the
		/// sides, below zero from behind.
		/// </summary>
		[HideInInspector] public float throwerType;
		
		[HideInInspector] public float forceMin;
		[HideInInspector] public float forceMax;
		[HideInInspector] public float massMin;
		[HideInInspector] public float massMax;
		[HideInInspector] public float delayMin;
		[HideInInspector] public float delayMax;
		[HideInInspector] public float maxYRotationAngle;
		[HideInInspector] public float sidesMaxYRotationAngle;
		[HideInInspector] public float xRotationAngle;
		
		[HideInInspector] public bool isSpawning;
		
		/// <summary>
		/// FullRestart rebuilds this list from every collider found in the scene.
		/// </summary>
		[HideInInspector] public List<Collider> colliders;

		private float timer;
		private int throwNumber;
		
		private ClaysSpawnerBehaviour[] spawningPool;

		private void Awake() {
			FullRestart();
		}
		
		public void FullRestart() {
			isSpawning = false;
			foreach (ClaysSpawnerBehaviour spawner in fromBehindSpawners) {
				spawner.RestartAndDespawnClays();
			}
			foreach (ClaysSpawnerBehaviour spawner in fromSidesSpawners) {
				spawner.RestartAndDespawnClays();
			}
			InitializeColliders();
		}

		public void InitializeColliders() {
			colliders = new List<Collider>();
			Collider[] found = GameObject.FindObjectsOfType<Collider>();
			foreach (Collider current in found) {
				colliders.Add(current);
			}
		}

		public void InitializePosition(Transform t) {
			transform.position = t.position;
			transform.rotation = t.rotation;
		}

		public void StartSpawning() {
			isSpawning = true;
			throwNumber = WaveControllerBehaviour.get.seriesSize;
			timer = 0;
			
			spawningPool = throwerType >= 0 ? fromSidesSpawners : fromBehindSpawners;
		}

		private void FixedUpdate() {
			if (isSpawning && timer <= 0) {
				if (throwNumber > 0) {
					int next = Random.Range(0, spawningPool.Length);
					spawningPool[next].SpawnNext();
					// The next wait is uniform between delayMin and delayMax. The first throw of a
					// series comes at once because StartSpawning sets timer to zero.
					timer = Mathf.Lerp(delayMin, delayMax, Random.value);
					throwNumber--;
				} else {
					isSpawning = false;
				}
			} else if (isSpawning) {
				// Dividing by timeScale makes the delay count in unscaled seconds as
				// Time.timeScale changes.
				timer -= Time.deltaTime/Time.timeScale;
			}
		}
		
		public bool AllClaysDown() {
			// Reads spawningPool, so only the group chosen by the last StartSpawning is checked.
			foreach (ClaysSpawnerBehaviour current in spawningPool) {
				if (!current.AllClaysDown()) {
					return false;
				}
			}
			return true;
		}
		
	}
}

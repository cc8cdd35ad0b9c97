/*
 * Spawns named particle prefabs at a transform and cleans them up. SpawnParticles finds the prefab
 * by name, places and plays a copy, and records it. FixedUpdate destroys finished systems, and for
 * one system duration it moves each live system to follow the transform it was spawned on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
    public class ParticlesSpawnerBehaviour : MonoBehaviourSingleton<ParticlesSpawnerBehaviour> {
        public List<GameObject> particlesPrefabs = new List<GameObject>();
        
        /// <summary>
        /// A name enters this cache only once it is found in particlesPrefabs.
        /// </summary>
        private Dictionary<string, GameObject> particlesNameToPrefab = new Dictionary<string, GameObject>();
        
        private List<SpawnedParticlesInfo> spawnedParticlesInfos = new List<SpawnedParticlesInfo>();
        
        public void SpawnParticles(string particlesName, Transform parent) {
            if (! particlesNameToPrefab.TryGetValue(particlesName, out var particlesPrefab)) {
                foreach (GameObject prefab in particlesPrefabs) {
                    if (prefab.name == particlesName) {
                        particlesPrefab = prefab;
                        particlesNameToPrefab.Add(particlesName, particlesPrefab);
                        break;
                    }
                }
            }
            // A name with no matching prefab is never cached, so each call with it scans the list
            // again and logs an error.
            if (particlesPrefab == null) {
                Debug.LogError("There's no particles prefab named: "+particlesName+"!");
                return;
            }
            
            ParticleSystem ps = Instantiate(particlesPrefab).GetComponent<ParticleSystem>();
            ps.transform.position = parent.transform.position;
            ps.transform.rotation = parent.transform.rotation;
            ps.Play();
            
            spawnedParticlesInfos.Add(new SpawnedParticlesInfo(){system = ps, followTransform = parent, followTransformDuration = ps.duration, startTime = Time.time});
        }

        private struct SpawnedParticlesInfo {
            public ParticleSystem system;
            public Transform followTransform;
            public float followTransformDuration;
            public float startTime;
        }

        private void FixedUpdate() {
            for (int i = 0; i < spawnedParticlesInfos.Count;) {
                SpawnedParticlesInfo info = spawnedParticlesInfos[i];
                // A system is removed only when it has no live particles and its duration has
                // passed since spawn, so trailing particles finish before the object is destroyed.
                if (info.system.particleCount == 0 && Time.time > info.startTime + info.system.duration) {
                    Destroy(info.system.gameObject);
                    // Removing at i without incrementing leaves the next entry at the same index
                    // for the next pass.
                    spawnedParticlesInfos.RemoveAt(i);
                }
                else {
                    // Unity's null check is true once the followed object is destroyed, and the
                    // particles then stay where they are. Only position is followed, not rotation.
                    if (info.followTransform != null && Time.time < info.startTime + info.followTransformDuration) {
                        info.system.transform.position = info.followTransform.position;
                    }
                    ++i;
                }
            }
        }
    }
}

/*
 * Loads "mainScene" additively on Awake. A coroutine then waits until loading finishes before
 * initializing the scene's LocationBehaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Locations {
    public class LocalSceneStartBehaviour : MonoBehaviour {
        

        void Awake() {
            Application.LoadLevelAdditiveAsync("mainScene");
            StartCoroutine(InitializeLocationAfterMainSceneIsLoaded());
        }

        private IEnumerator InitializeLocationAfterMainSceneIsLoaded() {
            // Checked once per frame, so FindObjectOfType only runs after loading ends and can see
            // objects from the loaded scene.
            while(Application.isLoadingLevel) {
                yield return null;
            }
            var behaviour = FindObjectOfType<LocationBehaviour>();
            if(behaviour == null) {
                Debug.LogError("There's no LocationBehaviour on scene!");
                yield break;
            }
            behaviour.Initialize();
        }
    }
}

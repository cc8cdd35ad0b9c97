/*
 * Describes one location: its player position transforms, plus asset paths built from
 * locationName; for example, "Harzu" gives "Locations/Harzu/optimized.asset". Initialize passes
 * the positions to the player.
 */
using UnityEngine;
using Gameplay.Player;
using Gameplay.Clays;
using GameUI.States;

namespace Locations {
    public class LocationBehaviour : MonoBehaviour {

        [Header ("Same as location directory name.")]
        public string locationName = "Harzu";
        public Transform[] playerPositionTransforms;
        public Vector3 playerPosition {
            get {
                // Indexes by the player's current position, so it needs the player to have been
                // placed first.
                return playerPositionTransforms[PlayerBehaviour.get.GetCurrentPosition()].position;
            }
        }

        public string pathToOptimizedAsset {
            get {
                return "Locations/" + locationName + "/optimized.asset";
            }
        }

        public string pathToDirectory {
            get {
                return "Locations/" + locationName + "/";
            }
        }

        public void Initialize() {
            PlayerBehaviour.get.InitializeWithPositionAndRotationFrom(playerPositionTransforms);
        }

    }
}

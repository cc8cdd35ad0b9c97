/*
 * Holds inspector-tuned values shared through a scene singleton, which other code reads through
 * get.
 */
using UnityEngine;

namespace Gameplay {
    public class GlobalConfigurationBehaviour : MonoBehaviourSingleton<GlobalConfigurationBehaviour> {
        [Header("Misc")]
        public int locationChangePerWaves = 5;
        public string firstLocationName = "Horn_of_Africa";
        public float tooMuchTimeOnAdsDownload = 9.0f;

        [Header("Weapon")]
        [Range(0, 1.0f)] public float weaponRotationFactor = 0.5f;
        public float weaponRotationDuration = 0.5f;
        public float weaponAnimatorSpeed = 3.0f;
        public float weaponAutomaticShootDelay = 0.25f;

        [Header("Audio")]
        public float audioTimeScaleToPitchMin = 0.65f;

        [Header("Clays")]
        public float waveDelay = 3;
        public float afterThrowSeriesDelay = 1;
        public float beforeThrowSeriesDelay = 0.5F;

        public float clayBlowPowerFrom = 25;
        public float clayBlowPowerTo = 50;
        public float clayParticlesMinDistanceFromPlayer = 8;

        public float clayDieSoundLinearMaxDistance = 50;
        public float clayDieSoundRandomChance = 0.75f;
    }
}

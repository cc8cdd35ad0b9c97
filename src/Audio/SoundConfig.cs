using System;
using UnityEngine;

namespace Audio {
    [Serializable]
    public class SoundConfig {
        public AudioClip clip;
        public float volume = 1;
        public float panStereo;
        public string mixerGroupName;
        public float randomizePitch;

        public SoundConfig ShallowCopy() {
            return (SoundConfig) MemberwiseClone();
        }

        // 1 at the listener (the main camera), falling linearly to 0 at maxDistance and beyond.
        public void CalculateVolumeFromDistanceLinear(Vector3 position, float maxDistance) {
            float distance = Vector3.Distance(position, Camera.main.transform.position);
            volume = distance >= maxDistance ? 0 : 1 - distance / maxDistance;
        }

        // -1 straight to the camera's left, 1 straight to its right, 0 ahead, behind or at the camera.
        public void CalculatePanStereoFromPosition(Vector3 position) {
            Transform cam = Camera.main.transform;
            panStereo = Mathf.Clamp(Vector3.Dot((position - cam.position).normalized, cam.right), -1, 1);
        }
    }
}

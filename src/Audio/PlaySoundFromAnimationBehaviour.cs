/*
 * Plays a configured sound through the SoundsManagerBehaviour singleton, either as configured or
 * with its clip swapped for a given, random or animation-event clip. The swapped-clip paths all go
 * through CopyConfigAndPlayClip, which changes the clip on the result of ShallowCopy rather than
 * on the soundConfig field.
 */
using UnityEngine;

namespace Audio {
    public class PlaySoundFromAnimationBehaviour : MonoBehaviour {
        public SoundConfig soundConfig;
        public AudioClip[] clipsForRandomPlay;

        public void Play() {
            SoundsManagerBehaviour.get.PlaySound(soundConfig);
        }

        public void PlayWithRandomClip() {
            if(clipsForRandomPlay == null || clipsForRandomPlay.Length == 0) {
                Debug.LogWarning("Tried to play random clip without setting it in PlaySoundFromAnimationBehaviour!");
                return;
            }

            // The int overload of Random.Range excludes its maximum, so the index is always 0 to
            // Length - 1.
            AudioClip clip = clipsForRandomPlay[Random.Range(0, clipsForRandomPlay.Length)];
            CopyConfigAndPlayClip(clip);
        }

        public void PlayWithClip(AudioClip clip) {
            // The type test is false for null, so a null clip plays nothing.
            if(clip is AudioClip) {
                CopyConfigAndPlayClip(clip);
            }
        }

        public void AnimationEventPlayWithClip(AnimationEvent ev) {
            // Only an AudioClip passes; a missing or non-clip object reference is ignored without
            // a warning.
            if(ev.objectReferenceParameter is AudioClip) {
                CopyConfigAndPlayClip(ev.objectReferenceParameter as AudioClip);
            }
        }

        private void CopyConfigAndPlayClip(AudioClip clip) {
            // The clip is assigned to the value ShallowCopy returns, not to soundConfig itself.
            var config = soundConfig.ShallowCopy();
            config.clip = clip;
            SoundsManagerBehaviour.get.PlaySound(config);
        }
    }
}

/*
 * Acts as the singleton audio player. It takes an AudioSource from a SoundsQueue bound to this
 * GameObject, applies a SoundConfig's clip, pan, mixer group, volume and pitch, and starts
 * playback. Each FixedUpdate releases sources that have stopped. Mixer groups are resolved by name
 * from a dictionary built in Awake, falling back to the master group. Global mute goes through
 * AudioListener.volume, and master pitch goes through the mixer's exposed "masterPitch" parameter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Audio {
    public class SoundsManagerBehaviour : MonoBehaviourSingleton<SoundsManagerBehaviour> {
        public AudioMixer mixer;

        public AudioMixerGroup masterMixerGroup;
        public AudioMixerGroup[] mixerGroups;

        private Dictionary<string, AudioMixerGroup> mixerGroupsNameToGroup = new Dictionary<string, AudioMixerGroup>();
        SoundsQueue soundsQueue = new SoundsQueue();

        void Awake() {
            if(masterMixerGroup == null) {
                Debug.LogError("No master mixer group set in SoundsManagerBehaviour!");
            }

            PrepareMixersDictionary();
            soundsQueue.InitializeWith(gameObject);
        }

        private void PrepareMixersDictionary() {
            foreach(var group in mixerGroups) {
                // Dictionary.Add throws on a repeated key, so two groups with the same name stop
                // Awake here.
                mixerGroupsNameToGroup.Add(group.name, group);
            }
        }

        public void PlaySound(SoundConfig config) {
            var source = soundsQueue.RegisterNewSourceToPlay();
                     
            // The source is fully configured before Play, so the clip starts with the requested
            // group, volume and pitch.
            ApplyConfigToSource(config, source);
            source.Play();
        }

        private void ApplyConfigToSource(SoundConfig config, AudioSource source) {
            source.clip = config.clip;
            source.panStereo = config.panStereo;
            source.outputAudioMixerGroup = GetMixerGroupWithName(config.mixerGroupName);
            source.volume = config.volume;
            // The pitch is centred on 1 with a spread of randomizePitch. For example, 0.2 gives
            // 0.9 + Random.Range(0, 0.2), so the pitch falls between 0.9 and 1.1.
            if(config.randomizePitch != 0) {
                source.pitch = 1 - config.randomizePitch/2.0f + Random.Range(0, config.randomizePitch);
            } else {
                source.pitch = 1;
            }
        }

        private AudioMixerGroup GetMixerGroupWithName(string name) {
            AudioMixerGroup group;

            // An unknown name logs a warning and routes to the master group. A null name makes
            // TryGetValue throw.
            if(mixerGroupsNameToGroup.TryGetValue(name, out group)) {
                return group;
            } else {
                Debug.LogWarning("There's no such mixer group as: " + name + " !");
                return masterMixerGroup;
            }
        }

        private void FixedUpdate() {
            soundsQueue.UnregisterNonPlayingSources();
        }

        public bool soundEnabled {
            get {
                // Any listener volume above 0 counts as enabled.
                return AudioListener.volume > 0;
            }
            set {
                // The setter only ever writes 1 or 0, so any other listener volume is replaced.
                AudioListener.volume = value ? 1 : 0;
            }
        }

        public float masterPitch {
            get {
                float pitch;
                // The bool that GetFloat returns is ignored, so the value comes back regardless of
                // whether the parameter was found.
                mixer.GetFloat("masterPitch", out pitch);
                return pitch;
            }
            set {
                mixer.SetFloat("masterPitch", value);
            }
        }
    }
}

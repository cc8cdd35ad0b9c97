// Stand-in for the Unity engine: audio clips, sources, the listener and the mixer (no sound is made; Play logs a line).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine {
    public class AudioClip : Object {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1, pitch = 1, panStereo;
        public AudioMixerGroup outputAudioMixerGroup;
        float endTime = -1;

        public bool isPlaying => Time.realtimeSinceStartup < endTime;

        public void Play() {
            Debug.Log(string.Format(CultureInfo.InvariantCulture, "[sound] {0} group={1} volume={2:0.00} pitch={3:0.00} pan={4:0.00}",
                clip ? clip.name : "none", outputAudioMixerGroup ? outputAudioMixerGroup.name : "none", volume, pitch, panStereo));
            endTime = clip ? Time.realtimeSinceStartup + clip.length : -1;
        }
    }

    public class AudioListener : Behaviour {
        public static float volume = 1;
    }
}

namespace UnityEngine.Audio {
    // The host exposes a parameter by setting it once: SetFloat creates a missing parameter (Unity's asset would declare it).
    public class AudioMixer : Object {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object {
    }
}

/*
 * Keeps AudioSources on one owner GameObject, reusing any that have finished instead of adding new
 * ones. InitializeWith must run first, because an empty free queue makes RegisterNewSourceToPlay
 * add a component to the owner.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Audio {
    // The AudioSources of one object; a source is reused once it has finished playing.
    public class SoundsQueue {
        private GameObject owner;
        private List<AudioSource> playing = new List<AudioSource>();
        private Queue<AudioSource> free = new Queue<AudioSource>();

        public void InitializeWith(GameObject owner) {
            this.owner = owner;
        }

        public AudioSource RegisterNewSourceToPlay() {
            AudioSource source = free.Count > 0 ? free.Dequeue() : owner.AddComponent<AudioSource>();
            playing.Add(source);
            return source;
        }

        public void UnregisterNonPlayingSources() {
            // Walks backward so RemoveAt does not shift entries still to be checked.
            for (int i = playing.Count - 1; i >= 0; i--) {
                if (!playing[i].isPlaying) {
                    free.Enqueue(playing[i]);
                    playing.RemoveAt(i);
                }
            }
        }
    }
}

/*
 * Plays named clips through a fixed pool of audio sources. Awake publishes this instance as
 * Instance, and Start maps each clip by its asset name, so duplicate clip names make
 * Dictionary.Add throw. Play picks the first idle source and sets its pitch; if every source is
 * busy, the sound is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Sound {
    public class SoundController : MonoBehaviour {

        [SerializeField] private AudioSource[] sources;
        [SerializeField] private AudioClip[] sounds;
        private Dictionary<string, AudioClip> soundDictionary;

        public static SoundController Instance;

        private void Awake() {
            Instance = this;
        }

        private void Start() {
            soundDictionary = new Dictionary<string, AudioClip>();
            for(int i = 0; i < sounds.Length; i++) {
                soundDictionary.Add(sounds[i].name, sounds[i]);
            }
        }

        public void Play(string sound, float volume = 1, float pitch = 1) {
            for(int i = 0; i < sources.Length; i++) {
                if(!sources[i].isPlaying) {
                    AudioClip clip;
                    // An unknown name leaves clip null; nothing plays, but the search still ends
                    // at this idle source.
                    soundDictionary.TryGetValue(sound, out clip);
                    if(clip != null) {
                        sources[i].pitch = pitch;
                        sources[i].PlayOneShot(clip, volume);
                    }

                    return;
                }
            }
        }

    }
}

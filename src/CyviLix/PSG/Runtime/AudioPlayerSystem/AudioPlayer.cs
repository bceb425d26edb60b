/*
 * Load makes one object, kept across scene loads, with two AudioSources. It must run before the
 * play and stop methods, which use those sources. Each play call looks up the clip and its
 * settings in the library, writes them onto the matching source and starts it.
 */
using Cysharp.Threading.Tasks;
using CyviLix.Audio.Data.SO;
using CyviLix.PSG.Runtime.Utilities;
using UnityEngine;

namespace CyviLix.PSG.Runtime.AudioPlayerSystem
{
    /// <summary>
    /// Plays what AudioLibrary holds through two AudioSources, one for music and one for UI sounds,
    /// that live across scenes. A type with no library entry plays nothing.
    /// </summary>
    public class AudioPlayer : IAudioPlayer, ILoadUnit
    {
        private readonly AudioLibrary _library;

        public AudioPlayer(AudioLibrary library)
        {
            _library = library;
        }

        public AudioSource MusicSource { get; private set; }
        public AudioSource UISource { get; private set; }

        public UniTask Load()
        {
            var sources = new GameObject("[AudioPlayer]");
            Object.DontDestroyOnLoad(sources);
            MusicSource = sources.AddComponent<AudioSource>();
            UISource = sources.AddComponent<AudioSource>();
            return UniTask.CompletedTask;
        }

        public void PlayUI(UISoundType type)
        {
            if (!_library.TryGetUISound(type, out var clip, out var volume, out var priority))
                return;

            // With only one UI source, a new UI sound cuts off the one still playing.
            UISource.clip = clip;
            UISource.volume = volume;
            UISource.priority = priority;
            UISource.Play();
        }

        public void PlayMusic(MusicType type)
        {
            if (!_library.TryGetMusic(type, out var clip, out var volume, out var loop))
                return;

            MusicSource.clip = clip;
            MusicSource.volume = volume;
            MusicSource.loop = loop;
            MusicSource.Play();
        }

        /// <summary>
        /// Stop rewinds the music, while PauseMusic(false) resumes it from where it was paused.
        /// </summary>
        public void StopMusic() => MusicSource.Stop();

        public void PauseMusic(bool pause)
        {
            if (pause)
                MusicSource.Pause();
            else
                MusicSource.UnPause();
        }

        public void StopAll()
        {
            MusicSource.Stop();
            UISource.Stop();
        }
    }
}

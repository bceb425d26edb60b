/*
 * Tests the audio layer both in a booted world and on its own. The first and last tests call Boot
 * and resolve the player and mixer service from the root resolver, then read decibels straight off
 * the AudioMixer stub, which only knows parameters that were set. The middle two tests use Library
 * to check AudioLibrary lookups and a hand-made AudioPlayer, with no container involved. The last
 * test also resets the engine host and boots a second time, so saved settings must come back.
 */
using System.Collections.Generic;
using CyviLix.Audio.Data.SO;
using CyviLix.PSG.Runtime.AudioMixerSystem;
using CyviLix.PSG.Runtime.AudioPlayerSystem;
using UnityEngine;
using UnityEngine.Audio;
using VContainer;
using Xunit;

namespace CyviLix.Tests
{
    public class AudioTests : World
    {
        private static readonly AudioClip First = new() { name = "first" }, Second = new() { name = "second" };

        /// <summary>
        /// Three Pop entries exercise the lookup rules: First with defaults, Second with volume 0.7
        /// and priority 10, and a clipless entry whose 0.1 must never be returned. Core music uses
        /// First at volume 0.4. Accept and Meta have no entries, so they supply the misses.
        /// </summary>
        private static AudioLibrary Library() => GameWorld.Set(new AudioLibrary(),
            ("_uiSounds", new List<AudioLibrary.UISoundEntry>
            {
                new() { type = UISoundType.Pop, clip = First },
                new() { type = UISoundType.Pop, clip = Second, volume = 0.7f, priority = 10 },
                new() { type = UISoundType.Pop, volume = 0.1f }
            }),
            ("_music", new List<AudioLibrary.MusicEntry> { new() { type = MusicType.Core, clip = First, volume = 0.4f } }));

        /// <summary>
        /// Fails the test when the stub mixer was never given the parameter, rather than passing
        /// back the zero out value.
        /// </summary>
        private static float Db(AudioMixer mixer, string parameter)
        {
            Assert.True(mixer.GetFloat(parameter, out var db));
            return db;
        }

        [Fact]
        public void BootedAudioPlaysLibraryMusicAndPutsVolumesOnTheMixer()
        {
            var root = Boot();
            var player = (AudioPlayer)root.Resolve<IAudioPlayer>();
            var mixer = root.Resolve<IAudioMixerService>();

            player.PlayMusic(MusicType.Meta);
            mixer.MusicVolume = 0.5f;

            Assert.True(player.MusicSource.isPlaying);
            // The clip name comes from the library that Boot supplies for Meta; Library has no
            // Meta entry.
            Assert.Equal("MusicEntry", player.MusicSource.clip.name);
            Assert.True(player.MusicSource.loop);
            Assert.True(mixer.IsInitialized);
            // The expected -6.02 is 20·log10(0.5), the decibel value of a linear 0.5.
            Assert.Equal(-6.02f, Db(root.Resolve<AudioMixer>(), "MusicVolume"), 0.01f);
        }

        [Fact]
        public void LibraryLetsTheLaterEntryWinSkipsCliplessOnesAndGivesDefaultsOnAMiss()
        {
            var library = Library();

            // Second beats First as the later entry, and the clipless entry after it is skipped,
            // so its 0.1 never shows.
            Assert.True(library.TryGetUISound(UISoundType.Pop, out var clip, out var volume, out var priority));
            Assert.Equal((Second, 0.7f, 10), (clip, volume, priority));

            // A miss gives null, 1 and 128, which match a fresh AudioSource's volume and priority.
            // Music misses give loop false.
            Assert.False(library.TryGetUISound(UISoundType.Accept, out clip, out volume, out priority));
            Assert.Equal((null, 1f, 128), (clip, volume, priority));
            Assert.False(library.TryGetMusic(MusicType.Meta, out clip, out volume, out var loop));
            Assert.Equal((null, 1f, false), (clip, volume, loop));
        }

        [Fact]
        public void PlayerPlaysEntriesWithTheirSettingsAndStopsOrPausesThem()
        {
            var player = new AudioPlayer(Library());
            player.Load();

            // Accept and Meta have no entries, so neither source starts and MusicSource keeps no
            // clip.
            player.PlayUI(UISoundType.Accept);
            player.PlayMusic(MusicType.Meta);
            Assert.False(player.UISource.isPlaying || player.MusicSource.isPlaying);
            Assert.Null(player.MusicSource.clip);

            player.PlayUI(UISoundType.Pop);
            player.PlayMusic(MusicType.Core);
            Assert.Equal((Second, 0.7f, 10, true), (player.UISource.clip, player.UISource.volume, player.UISource.priority, player.UISource.isPlaying));
            Assert.Equal((First, 0.4f, true, true), (player.MusicSource.clip, player.MusicSource.volume, player.MusicSource.loop, player.MusicSource.isPlaying));

            player.PauseMusic(true);
            Assert.False(player.MusicSource.isPlaying);
            player.PauseMusic(false);
            Assert.True(player.MusicSource.isPlaying);
            player.StopMusic();
            Assert.False(player.MusicSource.isPlaying);
            Assert.True(player.UISource.isPlaying);

            player.PlayMusic(MusicType.Core);
            player.StopAll();
            Assert.False(player.UISource.isPlaying || player.MusicSource.isPlaying);
        }

        [Fact]
        public void MuteSilencesButKeepsTheVolumeAndSavedSettingsLoadBack()
        {
            var root = Boot();
            var service = root.Resolve<IAudioMixerService>();
            var mixer = root.Resolve<AudioMixer>();

            // A master volume of 1 maps to 0 dB. Muting SFX writes -80 dB but keeps the stored
            // 0.25, and unmuting writes 20·log10(0.25) ≈ -12.04 dB back.
            service.MasterVolume = 1f;
            service.SfxVolume = 0.25f;
            service.MuteSfx(true);
            Assert.Equal(0f, Db(mixer, "MasterVolume"));
            Assert.Equal(-80f, Db(mixer, "SfxVolume"));
            Assert.Equal(0.25f, service.SfxVolume);
            service.MuteSfx(false);
            Assert.Equal(-12.04f, Db(mixer, "SfxVolume"), 0.01f);

            service.MusicVolume = 0.5f;
            service.MuteMusic(true);
            service.SaveAudioSettings();

            // At save time music is muted and SFX is not, so after the reset and second Boot the
            // mixer must show -80 dB for music and -12.04 dB for SFX, and all three volumes must
            // read back.
            EngineHost.Reset(DataPath);
            root = Boot();
            service = root.Resolve<IAudioMixerService>();
            mixer = root.Resolve<AudioMixer>();
            Assert.True(service.IsInitialized);
            Assert.Equal((1f, 0.5f, 0.25f), (service.MasterVolume, service.MusicVolume, service.SfxVolume));
            Assert.Equal(-80f, Db(mixer, "MusicVolume"));
            Assert.Equal(-12.04f, Db(mixer, "SfxVolume"), 0.01f);
        }
    }
}

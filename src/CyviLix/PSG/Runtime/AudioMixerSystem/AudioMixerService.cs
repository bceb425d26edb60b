/*
 * Load reads each group's volume and mute flag from PlayerPrefs under the group's parameter name
 * and pushes them to the mixer. The volume setters and mute methods store the new value and push
 * it at once. SaveAudioSettings writes every group back. Volume and mute are stored apart, so
 * unmuting brings back the volume set before.
 */
using Cysharp.Threading.Tasks;
using CyviLix.PSG.Runtime.Utilities;
using UnityEngine;
using UnityEngine.Audio;

namespace CyviLix.PSG.Runtime.AudioMixerSystem
{
    /// <summary>
    /// Puts volumes from 0 to 1 onto the mixer's exposed parameters in decibels. A muted group is
    /// silenced but keeps its volume value. Settings are kept in PlayerPrefs.
    /// </summary>
    public class AudioMixerService : IAudioMixerService, ILoadUnit
    {
        /// <summary>
        /// -80 dB is the lowest attenuation a Unity mixer group takes.
        /// </summary>
        private const float SilenceDb = -80f;

        private sealed class Group
        {
            public string Parameter;
            public float Volume = 1f;
            public bool Muted;
        }

        private readonly AudioMixer _mixer;
        private readonly Group _master = new() { Parameter = "MasterVolume" };
        private readonly Group _music = new() { Parameter = "MusicVolume" };
        private readonly Group _sfx = new() { Parameter = "SfxVolume" };

        /// <summary>
        /// Load and SaveAudioSettings walk this array, so a group left out of it is neither loaded
        /// nor saved.
        /// </summary>
        private readonly Group[] _groups;

        public AudioMixerService(AudioMixer mixer)
        {
            _mixer = mixer;
            _groups = new[] { _master, _music, _sfx };
        }

        public bool IsInitialized { get; private set; }

        public float MasterVolume { get => _master.Volume; set => SetVolume(_master, value); }
        public float MusicVolume { get => _music.Volume; set => SetVolume(_music, value); }
        public float SfxVolume { get => _sfx.Volume; set => SetVolume(_sfx, value); }

        public void MuteMaster(bool mute) => Mute(_master, mute);
        public void MuteMusic(bool mute) => Mute(_music, mute);
        public void MuteSfx(bool mute) => Mute(_sfx, mute);

        public UniTask Load()
        {
            foreach (var group in _groups)
            {
                group.Volume = PlayerPrefs.GetFloat(group.Parameter, 1f);
                // The keys are the parameter name and that name plus "Muted", such as "SfxVolume"
                // and "SfxVolumeMuted". A missing key gives volume 1 and unmuted.
                group.Muted = PlayerPrefs.GetInt(group.Parameter + "Muted") == 1;
                Apply(group);
            }
            IsInitialized = true;
            return UniTask.CompletedTask;
        }

        public void SaveAudioSettings()
        {
            foreach (var group in _groups)
            {
                PlayerPrefs.SetFloat(group.Parameter, group.Volume);
                PlayerPrefs.SetInt(group.Parameter + "Muted", group.Muted ? 1 : 0);
            }
            PlayerPrefs.Save();
        }

        private void SetVolume(Group group, float volume)
        {
            // For example, 1.3 is stored as 1, and -0.2 is stored as 0, which Apply turns into
            // silence.
            group.Volume = Mathf.Clamp01(volume);
            Apply(group);
        }

        private void Mute(Group group, bool mute)
        {
            group.Muted = mute;
            Apply(group);
        }

        /// <summary>
        /// 0.1 gives 20 × log10(0.1) = -20 dB. 0.0001 would give exactly -80 dB, so it and any
        /// lower volume take SilenceDb, which also keeps Log10 away from 0.
        /// </summary>
        private void Apply(Group group)
        {
            // 1 is 0 dB and 0.5 about -6 dB; silence stands below the audible range.
            var db = group.Muted || group.Volume <= 0.0001f ? SilenceDb : Mathf.Log10(group.Volume) * 20f;
            _mixer.SetFloat(group.Parameter, db);
        }
    }
}

/*
 * Declares a contract for reading and setting music, effects and master volume, muting each of
 * these channels separately, reporting initialization and persisting the audio settings.
 */
namespace CyviLix.PSG.Runtime.AudioMixerSystem
{
    /// <summary>
    /// Сервис управления громкостью аудио и микшера
    /// </summary>
    public interface IAudioMixerService
    {
        float MusicVolume { get; set; }
        float SfxVolume { get; set; }
        float MasterVolume { get; set; }
        bool IsInitialized { get; }
        void MuteMusic(bool mute);
        void MuteSfx(bool mute);
        void MuteMaster(bool mute);
        void SaveAudioSettings();
    }
}

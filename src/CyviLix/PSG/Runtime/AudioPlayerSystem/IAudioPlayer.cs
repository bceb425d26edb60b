/*
 * Declares playback of interface sounds and music tracks chosen by enum value, plus stopping or
 * pausing music and stopping all sound.
 */
namespace CyviLix.PSG.Runtime.AudioPlayerSystem
{
    /// <summary>
    /// Общий интерфейс аудио проигрывателя
    /// </summary>
    public interface IAudioPlayer
    {
        void PlayUI(UISoundType type);
        void PlayMusic(MusicType type);
        void StopMusic();
        void PauseMusic(bool pause);
        void StopAll();
    }
}

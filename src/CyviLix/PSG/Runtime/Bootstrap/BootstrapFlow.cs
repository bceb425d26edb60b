/*
 * Startup entry point for the bootstrap scope. It sets the frame rate and registers the level and
 * gold savables with the SaveManager before loading saved data. It then loads the audio mixer
 * service, then the audio player, one after the other through the LoadingService. Last, it starts
 * loading the Loading scene.
 */
using Cysharp.Threading.Tasks;
using CyviLix.PSG.Runtime.AudioMixerSystem;
using CyviLix.PSG.Runtime.AudioPlayerSystem;
using CyviLix.PSG.Runtime.Initializers;
using CyviLix.PSG.Runtime.Meta.PlayerProgress;
using CyviLix.PSG.Runtime.Meta.Systems.Gold;
using CyviLix.PSG.Runtime.Utilities;
using UnityEngine;
using VContainer.Unity;

namespace CyviLix.PSG.Runtime.Bootstrap
{
    public class BootstrapFlow : IStartable
    {
        private readonly LoadingService   _loadingService;
        private readonly SceneManager     _sceneManager;
        private readonly IAudioMixerService _audioMixerService;
        private readonly IAudioPlayer     _audioPlayer;
        private readonly CharacterInitializer _characterInitializer;
        private readonly SaveManager      _saveManager;
        private readonly LevelSavable     _levelSavable;
        private readonly GoldSavable _goldSavable;

        public BootstrapFlow(
            LoadingService loadingService,
            SceneManager sceneManager,
            IAudioMixerService audioMixerService,
            IAudioPlayer  audioPlayer,
            CharacterInitializer characterInitializer,
            SaveManager saveManager, 
            LevelSavable levelSavable,
            GoldSavable goldSavable)
        {
            _loadingService = loadingService;
            _sceneManager   = sceneManager;
            _audioMixerService = audioMixerService;
            _audioPlayer    = audioPlayer;
            _characterInitializer = characterInitializer;
            _saveManager = saveManager;
            _levelSavable = levelSavable;
            _goldSavable = goldSavable;
        }

        /// <summary>
        /// The method is async void, so nothing awaits it and any exception surfaces only on the
        /// Unity context. Savables are registered before LoadAll so that LoadAll can fill them. The
        /// two BeginLoading calls are awaited in turn, so the audio player starts only after the
        /// mixer finishes. The scene load is started with Forget, so Start returns without waiting
        /// for it.
        /// </summary>
        public async void Start()
        {
            Application.targetFrameRate = RuntimeConstants.FrameRate.Default;
            _saveManager.RegisterSavable(_levelSavable);
            _saveManager.RegisterSavable(_goldSavable);
            _saveManager.LoadAll();
            // Each service is cast with "as", so a service that does not implement ILoadUnit is
            // passed as null.
            await _loadingService.BeginLoading(_audioMixerService as ILoadUnit, false);
            await _loadingService.BeginLoading(_audioPlayer as ILoadUnit, false);
            _sceneManager.LoadScene(RuntimeConstants.Scenes.Loading).Forget();
        }
    }
}

/*
 * Configure registers the services that span scenes as single instances of this root scope: audio,
 * loading and scene changes, saves, gold and level progress, character factories and two message
 * brokers. Awake keeps the object alive across loads before the base class builds the container.
 * The two entry points, BootstrapFlow among them, are created when that build completes.
 */
using CyviLix.Audio.Data.SO;
using CyviLix.PSG.Meta.Scripts.Systems.SessionRewards;
using CyviLix.PSG.Runtime.AudioMixerSystem;
using CyviLix.PSG.Runtime.AudioPlayerSystem;
using CyviLix.PSG.Runtime.Core.DTO;
using CyviLix.PSG.Runtime.DTO;
using CyviLix.PSG.Runtime.Events;
using CyviLix.PSG.Runtime.Initializers;
using CyviLix.PSG.Runtime.Meta.PlayerProgress;
using CyviLix.PSG.Runtime.Meta.Systems.Gold;
using CyviLix.PSG.Runtime.Meta.Systems.LevelSystem;
using CyviLix.PSG.Runtime.Spawners;
using CyviLix.PSG.Runtime.Stats.Services;
using CyviLix.PSG.Runtime.Utilities;
using MessagePipe;
using UnityEngine;
using UnityEngine.Audio;
using VContainer;
using VContainer.Unity;

namespace CyviLix.PSG.Runtime.Bootstrap
{
    /// <summary>
    /// Root scope on the bootstrap object. It is kept across scene loads, so the scene scopes resolve
    /// these services through it; BootstrapFlow starts the game.
    /// </summary>
    public sealed class BootstrapScope : LifetimeScope
    {
        [SerializeField] private AudioLibrary _audioLibrary;
        [SerializeField] private AudioMixer _audioMixer;
        [SerializeField] private TdeEventBridge _tdeEventBridge;

        protected override void Awake()
        {
            // Must come before base.Awake, which builds the container.
            DontDestroyOnLoad(gameObject);
            base.Awake();
        }

        protected override void Configure(IContainerBuilder builder)
        {
            builder.RegisterInstance(_audioLibrary);
            builder.RegisterInstance(_audioMixer);
            // RegisterComponent hands this existing bridge component to the container instead of
            // creating a new one.
            builder.RegisterComponent(_tdeEventBridge);
            // Each call makes one broker per message type that serves as both IPublisher and
            // ISubscriber, so a message published anywhere in this scope tree reaches every
            // subscriber.
            builder.RegisterMessageBroker<CharacterSpawnedDTO>();
            builder.RegisterMessageBroker<RunCompletedEvent>();

            // Each singleton is created on first resolve and then shared by every scope under this
            // one.
            builder.Register<LoadingService>(Lifetime.Singleton);
            builder.Register<SceneManager>(Lifetime.Singleton);
            builder.Register<IAudioMixerService, AudioMixerService>(Lifetime.Singleton);
            builder.Register<IAudioPlayer, AudioPlayer>(Lifetime.Singleton);

            builder.Register<SaveManager>(Lifetime.Singleton);
            builder.Register<PlayerLevelProgress>(Lifetime.Singleton);
            builder.Register<GoldStorage>(Lifetime.Singleton);
            builder.Register<LevelSavable>(Lifetime.Singleton);
            builder.Register<GoldSavable>(Lifetime.Singleton);

            builder.Register<CharacterRuntimeFactory>(Lifetime.Singleton);
            builder.Register<SpawnersByPlayerController>(Lifetime.Singleton);
            builder.Register<CharacterInitializer>(Lifetime.Singleton);

            // Built at once, so that a RunCompletedEvent published later reaches it.
            builder.RegisterEntryPoint<SessionRewardProcessor>(Lifetime.Singleton);
            builder.RegisterEntryPoint<BootstrapFlow>(Lifetime.Singleton);
        }
    }
}

/*
 * Entry point of the core scope. Its constructor clears the player-driven spawners and sets their
 * initial state to On while the container builds it, before Start. Start then initializes the
 * TopDownEngine level through LevelManager.
 */
using CyviLix.PSG.Runtime.Spawners;
using CyviLix.PSG.Runtime.Utilities;
using VContainer.Unity;
using MoreMountains.TopDownEngine;

namespace CyviLix.PSG.Runtime.Core
{
    public class CoreFlow : IStartable
    {
        private readonly LoadingService       _loadingService;
        private readonly SceneManager         _sceneManager;
        private readonly SpawnersByPlayerController _spawnersByPlayerController;
        private readonly LevelManager         _levelManager;
        
        public CoreFlow(LoadingService loadingService,
            SceneManager sceneManager,
            SpawnersByPlayerController spawnersByPlayerController,
            LevelManager levelManager)
        {
            _loadingService = loadingService;
            _sceneManager   = sceneManager;
            _levelManager = levelManager;
            
            _spawnersByPlayerController = spawnersByPlayerController;
            // This runs in the constructor, so the spawner state is already set before any entry
            // point's Start.
            _spawnersByPlayerController.ClearSpawners();
            _spawnersByPlayerController.SetInitialState(SpawnersByPlayerController.OnState.On);
        }

        public async void Start()
        {
            _levelManager.InitializeTDELevel();
        }
    }
}

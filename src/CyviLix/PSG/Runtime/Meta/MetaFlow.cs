/*
 * Entry point of the Meta scope. The constructor empties the shared spawner controller and sets
 * its initial state to Off. Start then calls InitializeTDELevel on the injected LevelManager.
 * Because the controller is reset during construction, spawners registered later through
 * AddSpawner arrive switched off.
 */
using CyviLix.PSG.Runtime.Events;
using CyviLix.PSG.Runtime.Spawners;
using CyviLix.PSG.Runtime.UI;
using CyviLix.PSG.Runtime.Utilities;
using Cysharp.Threading.Tasks;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using MoreMountains.TopDownEngine;

namespace CyviLix.PSG.Runtime.Meta
{
	public class MetaFlow : IStartable
	{
		/// <summary>
		/// The loading service and the scene manager are stored but not used.
		/// </summary>
		private readonly LoadingService        _loadingService;
		private readonly SceneManager          _sceneManager;
		private readonly SpawnersByPlayerController _spawnersByPlayerController;
		private readonly LevelManager        _levelManager;

		public MetaFlow(
				LoadingService loadingService
			, SceneManager sceneManager
            , SpawnersByPlayerController spawnersByPlayerController
			, LevelManager levelManager
		)
		{
			_levelManager              = levelManager;
			_loadingService              = loadingService;
			_sceneManager                = sceneManager;
            _spawnersByPlayerController = spawnersByPlayerController;
			
			// Clearing drops spawners kept from an earlier registration. The Off state makes
			// AddSpawner turn off each spawner added after this point.
			_spawnersByPlayerController.ClearSpawners();
			_spawnersByPlayerController.SetInitialState(SpawnersByPlayerController.OnState.Off);
		}

		public async void Start()
		{
			_levelManager.InitializeTDELevel();
		}
	}
}

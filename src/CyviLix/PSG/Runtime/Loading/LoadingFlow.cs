/*
 * Entry point of the loading scope. When VContainer calls Start, it begins loading the Meta scene
 * through the injected SceneManager and does not await the load.
 */
using CyviLix.PSG.Runtime.Utilities;
using Cysharp.Threading.Tasks;
using VContainer.Unity;

namespace CyviLix.PSG.Runtime.Loading
{
	public class LoadingFlow : IStartable
	{
		private readonly LoadingService _loadingService;
		private readonly SceneManager _sceneManager;

		public LoadingFlow(
				LoadingService loadingService
			, SceneManager sceneManager
		)
		{
			_loadingService = loadingService;
			_sceneManager = sceneManager;
		}

		public async void Start()
		{
			_sceneManager.LoadScene(RuntimeConstants.Scenes.Meta).Forget();
		}
	}
}

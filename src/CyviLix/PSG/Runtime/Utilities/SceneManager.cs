using Cysharp.Threading.Tasks;
using CyviLix.PSG.Runtime.Utilities.Logging;

namespace CyviLix.PSG.Runtime.Utilities
{
    public class SceneManager
    {
        /// <summary>
        /// Completes once the engine has loaded the scene, which replaces the current one.
        /// </summary>
        public async UniTask LoadScene(string sceneName)
        {
            Log.Loading.Info($"Loading scene {sceneName}");
            await UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
        }
    }
}

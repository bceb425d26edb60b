/*
 * Loads the next scene once the portal window has finished its show animation. The scene name is
 * set in the inspector, and VContainer injects the LevelManager.
 */
using AnimatedUI;
using JetBrains.Annotations;
using MoreMountains.TopDownEngine;
using UnityEngine;
using VContainer;

namespace CyviLix.PSG.Runtime.UI
{
  public class EndSessionView : MonoBehaviour
  {
    [SerializeField] private AnimatedWindow _portalAnimation;
    [SerializeField] private string _sceneName;

    [Inject, UsedImplicitly] private LevelManager _levelManager;

    private void Start()
    {
      _portalAnimation.OnShowComplete += OnPortalShown;
    }

    private void OnPortalShown()
    {
      _levelManager.GotoLevel(_sceneName);
    }

    /// <summary>
    /// Unsubscribing here keeps the window from calling into a destroyed view.
    /// </summary>
    private void OnDestroy()
    {
      _portalAnimation.OnShowComplete -= OnPortalShown;
    }
  }
}

/*
 * Shows the WASD hint window one second after start, restarts its particle effect, and hides the
 * window on the first W, A, S or D press.
 */
using AnimatedUI;
using UnityEngine;

namespace CyviLix.PSG.Runtime.UI
{
  public class WASDControlHintView : MonoBehaviour
  {
    [SerializeField] private AnimatedWindow _keyboardWindow;
    [SerializeField] private ParticleSystem _particleSystem;
    /// <summary>
    /// This starts true, so Update ignores keys until ShowKeyboard has run. It is set back to true
    /// once the window is hidden, so hiding happens only once.
    /// </summary>
    private bool _controlsShown = true;


    private void Start()
    {
      Invoke(nameof(ShowKeyboard), 1f);
    }

    private void Update()
    {
      if (_controlsShown)
      {
        return;
      }

      if (Input.GetKeyDown(KeyCode.W) ||
          Input.GetKeyDown(KeyCode.A) ||
          Input.GetKeyDown(KeyCode.S) ||
          Input.GetKeyDown(KeyCode.D))
      {
        _controlsShown = true;
        _keyboardWindow.Hide();
      }
    }

    private void ShowKeyboard()
    {
      _keyboardWindow.Show();
      // Stopping before Play restarts the effect from the beginning, even if it is already
      // playing.
      _particleSystem.Stop();
      _particleSystem.Play();
      _controlsShown = false;
    }
  }
}

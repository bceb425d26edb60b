/*
 * Shows the keyboard hint window two seconds after the scene starts.
 */
using AnimatedUI;
using UnityEngine;

namespace CyviLix.PSG.Runtime.UI
{
  public class InitialSessionHint : MonoBehaviour
  {
    [SerializeField] private AnimatedWindow _keyboardWindow;

    private void Start()
    {
      Invoke(nameof(ShowKeyboard), 2f);
    }

    private void ShowKeyboard()
    {
      _keyboardWindow.Show();
    }
  }
}

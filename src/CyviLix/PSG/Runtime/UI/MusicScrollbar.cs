/*
 * Switches the icon for a volume slider between the off and on sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyviLix.PSG.Runtime.UI
{
  public class MusicScrollbar : MonoBehaviour
  {
    [SerializeField] private Image image;
    [SerializeField] private Sprite turnOffSprite;
    [SerializeField] private Sprite turnOnSprite;

    private void Start()
    {
    }

    /// <summary>
    /// Meant as a slider's value-changed handler. Only exactly 0 shows the off sprite. Any other
    /// value, however small, shows the on sprite.
    /// </summary>
    public void OnChangeSlider(float Value)
    {
      if (Value == 0)
      {
        image.sprite = turnOffSprite;
        return;
      }
      
      
      image.sprite = turnOnSprite;
    }
  }
}

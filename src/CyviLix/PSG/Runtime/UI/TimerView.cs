/*
 * A countdown shown as MM:SS text. It starts from startMinutes as soon as the object starts, and
 * it replaces the text with finishMessage when it reaches zero. A coroutine ticks once per second
 * while isTimerRunning is true. Stop, reset and SetNewTime change the shared totalSeconds without
 * restarting the coroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace CyviLix.PSG.Runtime.UI
{
  public class TimerView : MonoBehaviour
  {
    [Header("Настройки таймера")] [SerializeField]
    private TMP_Text timerText;

    [SerializeField] private int startMinutes = 5;
    [SerializeField] private string finishMessage = "Выбирайся отсюда!";

    private int totalSeconds;
    private bool isTimerRunning;

    private void Start()
    {
      if (timerText == null)
        timerText = GetComponent<TMP_Text>();

      ResetTimer();
      StartTimer();
    }

    /// <summary>
    /// The flag guard keeps a second call from starting a parallel coroutine that would double the
    /// tick rate.
    /// </summary>
    public void StartTimer()
    {
      if (!isTimerRunning)
      {
        isTimerRunning = true;
        StartCoroutine(TimerCoroutine());
      }
    }

    public void StopTimer()
    {
      isTimerRunning = false;
      // Every coroutine on this component is stopped, so the wait in progress is cancelled at
      // once.
      StopAllCoroutines();
    }

    public void ResetTimer()
    {
      // With the default 5 minutes this gives 300 seconds, shown as "05:00".
      totalSeconds = startMinutes * 60;
      UpdateTimerDisplay();
    }


    private IEnumerator TimerCoroutine()
    {
      while (totalSeconds > 0 && isTimerRunning)
      {
        yield return new WaitForSeconds(1f);
        totalSeconds--;
        UpdateTimerDisplay();

        // On the last tick "00:00" is written first and then replaced in the same frame, so only
        // the finish message shows.
        if (totalSeconds == 0)
        {
          timerText.text = finishMessage;

          isTimerRunning = false;
        }
      }
    }

    private void UpdateTimerDisplay()
    {
      int minutes = totalSeconds / 60;
      int seconds = totalSeconds % 60;
      timerText.text = $"{minutes:00}:{seconds:00}";
    }

    /// <summary>
    /// Seconds above 59 carry into minutes, e.g. (1, 75) gives 135 seconds, shown as "02:15".
    /// </summary>
    public void SetNewTime(int minutes, int seconds)
    {
      totalSeconds = minutes * 60 + seconds;
      UpdateTimerDisplay();
    }
  }
}

/*
 * Global enum naming the interface sound cues passed to IAudioPlayer.PlayUI.
 */
using UnityEngine;

public enum UISoundType
{
    ButtonPress,
    ButtonUp,
    Pop,
    WindowOpen,
    WindowClose,
    Accept,
    DigitsAccepted,
    EnemySearchStarted
}

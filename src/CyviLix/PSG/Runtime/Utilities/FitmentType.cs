/*
 * Enumerates four edges and two axes, with Left as 0 and Vertical as 5.
 */
using UnityEngine;

namespace CyviLix.PSG.Runtime.Utilities
{
    public enum FitmentType
    {
        Left,
        Right,
        Top,
        Bottom,
        Horizontal,
        Vertical,
    }
}

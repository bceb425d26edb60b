using UnityEngine;

namespace CyviLix.PSG.Runtime.Utilities.Logging
{
    /// <summary>
    /// Writes each line under its tag, such as "[BOOT] message"; an empty tag writes the bare line.
    /// </summary>
    public sealed class TagLog
    {
        private readonly string _prefix;

        public TagLog(string tag)
        {
            _prefix = string.IsNullOrEmpty(tag) ? string.Empty : $"[{tag}] ";
        }

        public void Info(string message) => Debug.Log(_prefix + message);
    }
}

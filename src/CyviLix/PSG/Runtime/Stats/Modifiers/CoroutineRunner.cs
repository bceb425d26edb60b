/*
 * Provides a single hidden, persistent MonoBehaviour that lets plain classes start and stop
 * coroutines. Unity creates it before the first scene loads, and DontDestroyOnLoad keeps it, along
 * with its running coroutines, alive across scene changes.
 */
using System.Collections;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Stats.Modifiers
{
    public static class CoroutineRunner
    {
        private static MonoBehaviour _runner;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            var runnerObject = new GameObject("[CoroutineRunner]");
            _runner = runnerObject.AddComponent<CoroutineRunnerBehaviour>();
            Object.DontDestroyOnLoad(runnerObject);
        }

        public static Coroutine StartCoroutine(IEnumerator coroutine) => _runner.StartCoroutine(coroutine);

        public static void StopCoroutine(Coroutine coroutine) => _runner.StopCoroutine(coroutine);

        private class CoroutineRunnerBehaviour : MonoBehaviour
        {
        }
    }
}

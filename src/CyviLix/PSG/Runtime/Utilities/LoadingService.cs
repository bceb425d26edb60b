using System;
using Cysharp.Threading.Tasks;
using CyviLix.PSG.Runtime.Utilities.Logging;
using UnityEngine;

namespace CyviLix.PSG.Runtime.Utilities
{
    public class LoadingService
    {
        /// <summary>
        /// Awaits the unit's Load and logs the outcome. A failure is rethrown unless
        /// skipExceptionThrow is set.
        /// </summary>
        public async UniTask BeginLoading(ILoadUnit loadUnit, bool skipExceptionThrow = false)
        {
            try
            {
                await loadUnit.Load();
                Log.Loading.Info($"{loadUnit.GetType().Name} loaded");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                if (!skipExceptionThrow)
                    throw;
            }
        }
    }
}

using System;
using System.IO;
using CyviLix.PSG.Runtime.Bootstrap;
using UnityEngine;
using VContainer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyviLix.Tests
{
    /// <summary>Each test starts from a fresh world of the engine stand-in, with its own data folder.</summary>
    public abstract class World : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "CyviLix.Tests", Guid.NewGuid().ToString("N"));

        protected World() => EngineHost.Reset(DataPath);

        protected static void Run(float seconds, float delta = 0.1f) => EngineHost.Step(delta, (int)Math.Round(seconds / delta));

        /// <summary>Starts the game and returns the root container once the start has run.</summary>
        protected static IObjectResolver Boot()
        {
            var boot = GameWorld.Start();
            Run(1f);
            return boot.GetComponent<BootstrapScope>().Container;
        }

        public void Dispose() => Directory.Delete(DataPath, true);
    }
}

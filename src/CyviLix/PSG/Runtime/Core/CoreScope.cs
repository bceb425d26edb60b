/*
 * Container setup for the core scene. It registers the LevelManager and EndSessionView instances
 * assigned in the inspector, adds a singleton SessionController and makes CoreFlow the entry
 * point. The other services CoreFlow asks for are not registered here.
 */
using VContainer;
using VContainer.Unity;
using UnityEngine;
using Cysharp.Threading.Tasks;
using MoreMountains.TopDownEngine;
using CyviLix.PSG.Runtime.Core.SessionController;
using CyviLix.PSG.Runtime.Utilities;
using CyviLix.PSG.Runtime.UI;

namespace CyviLix.PSG.Runtime.Core
{
    public sealed class CoreScope : LifetimeScope
    {
        [SerializeField]
        private LevelManager _levelManager;
        
        [SerializeField]
        private EndSessionView _endSessionView;

        protected override void Configure(IContainerBuilder builder)
        {
            builder.RegisterComponent(_levelManager);
            builder.RegisterComponent(_endSessionView);
            builder.Register<SessionController.SessionController>(Lifetime.Singleton);
            
            builder.RegisterEntryPoint<CoreFlow>(Lifetime.Singleton);
        }
    }
}

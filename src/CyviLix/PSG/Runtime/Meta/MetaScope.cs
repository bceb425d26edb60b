/*
 * Registers the inspector-assigned LevelManager and EndSessionView instances for injection. It
 * then registers MetaFlow as a singleton entry point, which receives that LevelManager.
 */
using CyviLix.PSG.Runtime.UI;
using MoreMountains.TopDownEngine;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace CyviLix.PSG.Runtime.Meta
{
	public sealed class MetaScope : LifetimeScope
	{
		[SerializeField] private LevelManager _levelManager;
		[SerializeField] private EndSessionView _endSessionView;

		protected override void Configure(IContainerBuilder builder)
		{
			builder.RegisterComponent(_levelManager);
			builder.RegisterComponent(_endSessionView);
			builder.RegisterEntryPoint<MetaFlow>(Lifetime.Singleton);
			
		}
	}
}

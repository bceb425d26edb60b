/*
 * Registers LoadingFlow as a singleton entry point, so its Start runs once the scope is built.
 */
using CyviLix.PSG.Runtime.UI;
using VContainer;
using VContainer.Unity;

namespace CyviLix.PSG.Runtime.Loading
{
	public sealed class LoadingScope : LifetimeScope
	{
		protected override void Configure(IContainerBuilder builder)
		{
			builder.RegisterEntryPoint<LoadingFlow>(Lifetime.Singleton);
		}
	}
}

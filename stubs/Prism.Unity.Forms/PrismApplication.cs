// Stands in for Prism.Unity.Forms' Prism.Unity.PrismApplication (package Prism.Unity.Forms, not served here).
using Prism.Ioc;

namespace Prism.Unity
{
    /// <summary>A Prism application whose container is Unity.</summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer platformInitializer) : base(platformInitializer)
        {
        }

        protected override IContainerExtension CreateContainerExtension() => new UnityContainerExtension();
    }
}

// Stands in for Prism.Unity's UnityContainerExtension (packages Prism.Unity/Prism.Unity.Forms, not served here):
// Prism's container calls carried out by a real Unity container.
using System;
using System.Linq;
using Prism.Ioc;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;

namespace Prism.Unity
{
    /// <summary>
    /// Offers only registration by type, name or instance and resolution. Prism's extension has
    /// more members, such as IsRegistered and named singletons, which this class lacks.
    /// </summary>
    public class UnityContainerExtension : IContainerExtension
    {
        public IUnityContainer Instance { get; } = new UnityContainer();

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterSingleton(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name);
            return this;
        }

        public object Resolve(Type type) => Instance.Resolve(type);

        public object Resolve(Type type, string name) => Instance.Resolve(type, name);

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters) =>
            Instance.Resolve(type, parameters.Select(p => new DependencyOverride(p.Type, p.Instance)).ToArray<ResolverOverride>());
    }
}

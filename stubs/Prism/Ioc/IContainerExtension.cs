// Stands in for Prism.Core's container abstraction (Prism.Ioc; package Prism.Core, not served here):
// what the Prism.Forms stand-ins register and resolve through; a container package implements it.
using System;

namespace Prism.Ioc
{
    /// <summary>Registers types in the application's container.</summary>
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry Register(Type from, Type to, string name);
    }

    /// <summary>Resolves types from the application's container.</summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);

        /// <summary>Resolves the type, giving the listed instances to constructor parameters of their types.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }
}

// Stand-in for Prism's Unity container extension (Prism.Unity), which no served package gives: the
// container registry and provider a shell hands to its modules, passing every call on to Unity.
using System;
using Prism.Ioc;
using Unity;
using Unity.Lifetime;

namespace Prism.Unity
{
    public class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container;
        }

        public IUnityContainer Instance { get; }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterType(from, to, new ContainerControlledLifetimeManager());
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
            return this;
        }

        public bool IsRegistered(Type type) => Instance.IsRegistered(type);

        public object Resolve(Type type) => Instance.Resolve(type);
    }
}

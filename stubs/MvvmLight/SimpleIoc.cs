// Stand-in for GalaSoft MvvmLight (MvvmLightLibs is not served): only what the setup calls.
using System;
using System.Collections.Generic;
using CommonServiceLocator;

namespace GalaSoft.MvvmLight.Ioc
{
    /// <summary>
    /// Holds one shared instance per registered class, made on first request.
    /// </summary>
    public class SimpleIoc : ServiceLocatorImplBase
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static SimpleIoc Default { get; } = new SimpleIoc();

        /// <summary>
        /// Registers a class made with its parameterless constructor; a class registered before keeps its registration.
        /// </summary>
        public void Register<TClass>() where TClass : class, new()
        {
            Register(() => new TClass());
        }

        /// <summary>
        /// Registers a class made by a factory; a class registered before keeps its registration.
        /// </summary>
        public void Register<TClass>(Func<TClass> factory) where TClass : class
        {
            lock (_factories)
            {
                if (!_factories.ContainsKey(typeof(TClass)))
                {
                    _factories.Add(typeof(TClass), factory);
                }
            }
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            if (key != null)
            {
                throw new ActivationException("SimpleIoc holds no keyed instances; asked for " + serviceType + " under '" + key + "'.");
            }
            lock (_factories)
            {
                object instance;
                if (!_instances.TryGetValue(serviceType, out instance))
                {
                    Func<object> factory;
                    if (!_factories.TryGetValue(serviceType, out factory))
                    {
                        throw new ActivationException("Type not registered: " + serviceType);
                    }
                    instance = factory();
                    _instances.Add(serviceType, instance);
                }
                return instance;
            }
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            lock (_factories)
            {
                if (!_factories.ContainsKey(serviceType))
                {
                    return new object[0];
                }
            }
            return new[] { DoGetInstance(serviceType, null) };
        }
    }
}

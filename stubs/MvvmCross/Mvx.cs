// Stand-in for MvvmCross 4.4 (MvvmCross.Platform): the Mvx IoC container as the program uses it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        static readonly object _lock = new object();
        static readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        static void Register(Type type, Func<object> resolver)
        {
            lock (_lock)
            {
                _resolvers[type] = resolver;
            }
        }

        // Lazy: built once on the first Resolve, under its own lock (not the container's); a factory
        // that throws is tried again on the next Resolve.
        public static void RegisterSingleton<TInterface>(Func<TInterface> serviceConstructor) where TInterface : class
        {
            var gate = new object();
            TInterface instance = null;
            Register(typeof(TInterface), () =>
            {
                lock (gate)
                {
                    return instance ??= serviceConstructor();
                }
            });
        }

        public static void RegisterSingleton<TInterface>(TInterface service) where TInterface : class
        {
            Register(typeof(TInterface), () => service);
        }

        public static bool CanResolve<TService>() where TService : class
        {
            return CanResolve(typeof(TService));
        }

        public static bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _resolvers.ContainsKey(type);
            }
        }

        public static TService Resolve<TService>() where TService : class
        {
            return (TService)Resolve(typeof(TService));
        }

        public static object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_lock)
            {
                if (!_resolvers.TryGetValue(type, out resolver))
                {
                    // This stub throws InvalidOperationException here and in IocConstruct, where
                    // MvvmCross throws MvxIoCResolveException.
                    throw new InvalidOperationException("Failed to resolve type " + type.FullName);
                }
            }
            return resolver();
        }

        public static bool TryResolve<TService>(out TService service) where TService : class
        {
            service = null;
            if (!CanResolve(typeof(TService)))
            {
                return false;
            }
            service = Resolve<TService>();
            return service != null;
        }

        public static T IocConstruct<T>() where T : class
        {
            return (T)IocConstruct(typeof(T));
        }

        // Constructor injection: the public constructor with the most parameters that can all be
        // resolved (or have defaults).
        public static object IocConstruct(Type type)
        {
            foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var ps = ctor.GetParameters();
                if (ps.All(p => p.HasDefaultValue || CanResolve(p.ParameterType)))
                {
                    return ctor.Invoke(ps.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray());
                }
            }
            throw new InvalidOperationException("No constructor of " + type.FullName + " can be resolved");
        }
    }
}

// Stand-in for MvvmCross's IoC: the static Mvx entry point, the container behind it (singletons,
// lazy singletons, types built on each resolve, constructor injection and [MvxInject] property
// injection as the options ask) and the CreatableTypes().EndingWith(..).AsInterfaces()
// .RegisterAsLazySingleton() convention registration. A later registration for a type replaces
// the earlier one.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using MvvmCross.Exceptions;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider => MvxIoCProvider.Instance;

        public static T Resolve<T>() where T : class => IoCProvider.Resolve<T>();

        public static bool TryResolve<T>(out T resolved) where T : class => IoCProvider.TryResolve(out resolved);

        public static bool CanResolve<T>() where T : class => IoCProvider.CanResolve<T>();

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => IoCProvider.RegisterSingleton(instance);

        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => IoCProvider.RegisterSingleton(constructor);

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
            => IoCProvider.LazyConstructAndRegisterSingleton<TInterface, TType>();

        public static void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => IoCProvider.LazyConstructAndRegisterSingleton(constructor);

        public static void RegisterType<TFrom, TTo>()
            where TFrom : class
            where TTo : class, TFrom
            => IoCProvider.RegisterType<TFrom, TTo>();

        public static void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
            => IoCProvider.RegisterType(constructor);
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterSingleton(Type interfaceType, Func<object> constructor);
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    /// <summary>
    /// The container. Instance is created on first use with no property injection; a setup calls
    /// Initialize with its options, which starts a fresh, empty container.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private static readonly object InstanceLock = new object();
        private static MvxIoCProvider _instance;

        private readonly ConcurrentDictionary<Type, Func<object>> _resolvers = new ConcurrentDictionary<Type, Func<object>>();
        private readonly IMvxIocOptions _options;

        public MvxIoCProvider(IMvxIocOptions options)
        {
            _options = options ?? new MvxIocOptions();
        }

        public static IMvxIoCProvider Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    return _instance ?? (_instance = new MvxIoCProvider(null));
                }
            }
        }

        /// <summary>
        /// In the stub each call starts a new, empty container and drops every earlier
        /// registration. The real Initialize gives back the provider that is already set.
        /// </summary>
        public static IMvxIoCProvider Initialize(IMvxIocOptions options = null)
        {
            lock (InstanceLock)
            {
                return _instance = new MvxIoCProvider(options);
            }
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            // A type with no registration throws a plain MvxException here, while the real
            // provider throws MvxIoCResolveException.
            if (!_resolvers.TryGetValue(type, out var resolver))
                throw new MvxException($"Failed to resolve type {type.FullName}: nothing is registered for it");
            return resolver();
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = value as T;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            resolved = _resolvers.TryGetValue(type, out var resolver) ? resolver() : null;
            return resolved != null;
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type) => _resolvers.ContainsKey(type);

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => _resolvers[typeof(TInterface)] = () => instance;

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => RegisterSingleton(typeof(TInterface), constructor);

        /// <summary>
        /// Built on the first resolve and kept; a constructor that gives null is asked again next
        /// time.
        /// </summary>
        public void RegisterSingleton(Type interfaceType, Func<object> constructor)
        {
            object instance = null;
            var creating = false;
            var gate = new object();
            _resolvers[interfaceType] = () =>
            {
                lock (gate)
                {
                    if (instance != null)
                        return instance;
                    if (creating)
                        throw new MvxException($"Circular dependency while constructing the singleton for {interfaceType.FullName}");
                    creating = true;
                    try
                    {
                        instance = constructor();
                    }
                    finally
                    {
                        creating = false;
                    }
                    return instance;
                }
            };
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterSingleton(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        public void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => RegisterSingleton(typeof(TInterface), constructor);

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => _resolvers[typeof(TFrom)] = () => IoCConstruct(typeof(TTo));

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
            => _resolvers[typeof(TInterface)] = constructor;

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be resolved (a
        /// parameter with a default value may stay unresolved), then fills the properties the
        /// options ask for.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType) || p.HasDefaultValue));
            if (constructor == null)
                throw new MvxException($"Failed to construct {type.FullName}: no public constructor has parameters that can all be resolved");

            var arguments = constructor.GetParameters()
                .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                .ToArray();

            object created;
            try
            {
                created = constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }

            InjectProperties(created);
            return created;
        }

        private void InjectProperties(object target)
        {
            if (_options.PropertyInjectorOptions?.InjectMvxInjectProperties != true)
                return;

            // Any marked property is filled here, whatever its type. The real MvxInject setting
            // fills only properties whose type is an interface.
            var properties = target.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetSetMethod() != null && p.IsDefined(typeof(MvxInjectAttribute), true));
            foreach (var property in properties)
            {
                if (TryResolve(property.PropertyType, out var value))
                    property.SetValue(target, value);
            }
        }
    }

    /// <summary>Marks a public property that the container fills after construction.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxInjectAttribute : Attribute
    {
    }

    public interface IMvxIocOptions
    {
        MvxPropertyInjectorOptions PropertyInjectorOptions { get; }
    }

    public class MvxIocOptions : IMvxIocOptions
    {
        /// <summary>Null means no property injection.</summary>
        public MvxPropertyInjectorOptions PropertyInjectorOptions { get; set; }
    }

    /// <summary>
    /// The stub offers only the MvxInject preset. The real options can also pick all interface
    /// properties or none, and can say whether a failed injection throws.
    /// </summary>
    public class MvxPropertyInjectorOptions
    {
        /// <summary>Only properties marked [MvxInject] are filled.</summary>
        public static MvxPropertyInjectorOptions MvxInject { get; } = new MvxPropertyInjectorOptions(true);

        private MvxPropertyInjectorOptions(bool injectMvxInjectProperties)
        {
            InjectMvxInjectProperties = injectMvxInjectProperties;
        }

        public bool InjectMvxInjectProperties { get; }
    }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        /// <summary>
        /// The concrete, non-generic classes of the assembly that have a public constructor.
        /// </summary>
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            return types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                                    && !t.IsDefined(typeof(CompilerGeneratedAttribute), false)
                                    && t.GetConstructors(BindingFlags.Public | BindingFlags.Instance).Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
            => types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        /// <summary>
        /// Each implementation is built once, on the first resolve of any of its interfaces, and
        /// that one instance serves all of them.
        /// </summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var provider = Mvx.IoCProvider;
            foreach (var pair in pairs)
            {
                var implementationType = pair.ImplementationType;
                object instance = null;
                var gate = new object();
                Func<object> shared = () =>
                {
                    lock (gate)
                    {
                        return instance ?? (instance = provider.IoCConstruct(implementationType));
                    }
                };
                foreach (var serviceType in pair.ServiceTypes)
                    provider.RegisterSingleton(serviceType, shared);
            }
        }
    }
}

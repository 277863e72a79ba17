// Stand-in for AutoMapper's configuration: the registered type maps and the mapping engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace AutoMapper.Configuration
{
    public class MapperConfiguration
    {
        private readonly Dictionary<(Type, Type), Dictionary<string, Func<object, object>>> _maps =
            new Dictionary<(Type, Type), Dictionary<string, Func<object, object>>>();

        public IMappingExpression<TSource, TDestination> CreateMap<TSource, TDestination>()
        {
            var members = new Dictionary<string, Func<object, object>>();
            lock (_maps)
            {
                _maps[(typeof(TSource), typeof(TDestination))] = members;
            }

            return new MappingExpression<TSource, TDestination>(members);
        }

        public object Map(object source, Type sourceType, Type destinationType)
        {
            if (source == null)
            {
                return destinationType.IsValueType ? Activator.CreateInstance(destinationType) : null;
            }

            Dictionary<string, Func<object, object>> members;
            lock (_maps)
            {
                if (!_maps.TryGetValue((sourceType, destinationType), out members)
                    && !_maps.TryGetValue((source.GetType(), destinationType), out members))
                {
                    // With no map registered for either the declared or the runtime source type,
                    // this stub throws InvalidOperationException. AutoMapper throws its own
                    // AutoMapperMappingException, which does not derive from
                    // InvalidOperationException, so catch blocks written for one do not catch the
                    // other.
                    throw new InvalidOperationException(
                        $"Missing type map configuration: {sourceType.FullName} -> {destinationType.FullName}");
                }
            }

            var destination = Activator.CreateInstance(destinationType);
            foreach (var property in destinationType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(property => property.CanWrite && property.GetIndexParameters().Length == 0))
            {
                if (members.TryGetValue(property.Name, out var resolve))
                {
                    var resolved = resolve(source);
                    property.SetValue(destination, MapValue(resolved, resolved?.GetType(), property.PropertyType));
                    continue;
                }

                // Only a source property with exactly the destination's name is used. AutoMapper
                // also flattens, so a destination CustomerName is filled from
                // source.Customer.Name; such members stay at their default in this stub.
                var sourceProperty = source.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProperty != null && sourceProperty.CanRead && sourceProperty.GetIndexParameters().Length == 0)
                {
                    property.SetValue(destination,
                        MapValue(sourceProperty.GetValue(source), sourceProperty.PropertyType, property.PropertyType));
                }
            }

            return destination;
        }

        private bool HasMap(Type sourceType, Type destinationType)
        {
            lock (_maps)
            {
                return sourceType != null && _maps.ContainsKey((sourceType, destinationType));
            }
        }

        private object MapValue(object value, Type sourceType, Type destinationType)
        {
            // A null member value becomes null here, even for a collection. By default AutoMapper
            // maps a null source collection to an empty destination collection, so code that
            // relies on non-null lists after mapping can see null with this stub.
            if (value == null)
            {
                return destinationType.IsValueType ? Activator.CreateInstance(destinationType) : null;
            }

            if (HasMap(sourceType, destinationType) || HasMap(value.GetType(), destinationType))
            {
                return Map(value, sourceType, destinationType);
            }

            var elementType = ElementType(destinationType);
            if (elementType != null && value is IEnumerable items)
            {
                // Collections are copied element by element into a new collection.
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                var sourceElementType = ElementType(value.GetType());
                foreach (var item in items)
                {
                    list.Add(MapValue(item, sourceElementType ?? item?.GetType(), elementType));
                }

                if (destinationType.IsArray)
                {
                    var array = Array.CreateInstance(elementType, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }

                if (destinationType.IsAssignableFrom(list.GetType()))
                {
                    return list;
                }

                var collection = (IList)Activator.CreateInstance(destinationType);
                foreach (var item in list)
                {
                    collection.Add(item);
                }

                return collection;
            }

            if (destinationType.IsInstanceOfType(value))
            {
                return value;
            }

            var target = Nullable.GetUnderlyingType(destinationType) ?? destinationType;
            return target.IsEnum ? Enum.ToObject(target, value) : Convert.ChangeType(value, target);
        }

        private static Type ElementType(Type type)
        {
            if (type == typeof(string))
            {
                return null;
            }

            if (type.IsArray)
            {
                return type.GetElementType();
            }

            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        private static string MemberName(LambdaExpression expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return body is MemberExpression member
                ? member.Member.Name
                : throw new ArgumentException("Expression must name a member of the type", nameof(expression));
        }

        private class MappingExpression<TSource, TDestination> : IMappingExpression<TSource, TDestination>
        {
            private readonly Dictionary<string, Func<object, object>> _members;

            public MappingExpression(Dictionary<string, Func<object, object>> members)
            {
                _members = members;
            }

            public IMappingExpression<TSource, TDestination> ForMember(
                Expression<Func<TDestination, object>> destinationMember,
                Action<IMemberConfigurationExpression<TSource>> memberOptions)
            {
                var member = new MemberConfiguration<TSource>();
                memberOptions(member);
                _members[MemberName(destinationMember)] = member.Resolve;
                return this;
            }
        }

        private class MemberConfiguration<TSource> : IMemberConfigurationExpression<TSource>, IResolverConfigurationExpression<TSource>
        {
            private IValueResolver _resolver;
            private Func<TSource, object> _sourceMember = source => source;

            public IResolverConfigurationExpression<TSource> ResolveUsing<TValueResolver>()
                where TValueResolver : IValueResolver, new()
            {
                _resolver = new TValueResolver();
                return this;
            }

            public void FromMember(Expression<Func<TSource, object>> sourceMember)
            {
                _sourceMember = sourceMember.Compile();
            }

            public object Resolve(object source)
            {
                var value = _sourceMember((TSource)source);
                return _resolver != null ? _resolver.Resolve(value) : value;
            }
        }
    }
}

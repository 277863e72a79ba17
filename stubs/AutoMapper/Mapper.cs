// Stand-in for AutoMapper's static Mapper API and the member configuration it hands out:
// CreateMap registers a map, ForMember/ResolveUsing/FromMember configure one destination
// member, Map copies properties of the same name and follows the registered maps.
using System;
using System.Linq.Expressions;
using AutoMapper.Configuration;

namespace AutoMapper
{
    public static class Mapper
    {
        public static MapperConfiguration Configuration { get; } = new MapperConfiguration();

        public static IMappingExpression<TSource, TDestination> CreateMap<TSource, TDestination>()
        {
            return Configuration.CreateMap<TSource, TDestination>();
        }

        public static TDestination Map<TSource, TDestination>(TSource source)
        {
            return (TDestination)Configuration.Map(source, typeof(TSource), typeof(TDestination));
        }
    }

    public interface IMappingExpression<TSource, TDestination>
    {
        IMappingExpression<TSource, TDestination> ForMember(
            Expression<Func<TDestination, object>> destinationMember,
            Action<IMemberConfigurationExpression<TSource>> memberOptions);
    }

    public interface IMemberConfigurationExpression<TSource>
    {
        IResolverConfigurationExpression<TSource> ResolveUsing<TValueResolver>()
            where TValueResolver : IValueResolver, new();
    }

    public interface IResolverConfigurationExpression<TSource>
    {
        /// <summary>
        /// The resolver gets this member of the source instead of the whole source.
        /// </summary>
        void FromMember(Expression<Func<TSource, object>> sourceMember);
    }

    public interface IValueResolver
    {
        object Resolve(object source);
    }

    public abstract class ValueResolver<TSource, TDestination> : IValueResolver
    {
        public object Resolve(object source)
        {
            return ResolveCore((TSource)source);
        }

        protected abstract TDestination ResolveCore(TSource source);
    }
}

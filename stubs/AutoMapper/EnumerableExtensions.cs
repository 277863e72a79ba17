// Stand-in for the Each extension that AutoMapper's namespace hands its users: runs an action
// on every item of a sequence, in order.
using System;
using System.Collections.Generic;

namespace AutoMapper
{
    public static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}

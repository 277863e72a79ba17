/*
 * Marker attribute that carries no data and can be put on a class only once.
 */
using System;

namespace Evrinor.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExcludeResource : Attribute
    {
    }
}

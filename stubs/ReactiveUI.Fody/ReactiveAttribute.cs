// Stand-in for ReactiveUI.Fody's ReactiveAttribute: marks an auto-property of a ReactiveObject
// whose setter the build-time weaver (Weaver/ModuleWeaver.cs) turns into a RaiseAndSetIfChanged call.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}

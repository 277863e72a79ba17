#pragma warning disable 1591

namespace RefitInternalGenerated
{
    [global::System.AttributeUsage (global::System.AttributeTargets.Assembly | global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments", Justification="It exists to preserve types, not for consumption by user code")]
    internal sealed class PreserveAttribute : global::System.Attribute
    {
        /// <summary>
        /// Plain public fields, so they are set by name where the attribute is applied, for example
        /// [Preserve(AllMembers = true)].
        /// </summary>
        public bool AllMembers;

        public bool Conditional;
    }
}
#pragma warning restore 1591

/*
 * Declares an internal PreserveAttribute for Refit-generated code. The Xamarin linker recognises
 * an attribute by this name and keeps the members marked with it.
 */
using System;

namespace RefitInternalGenerated
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Delegate)]
	sealed class PreserveAttribute : System.Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}
}

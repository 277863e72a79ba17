namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Indicates the nullability annotations of the specified type.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Class | 
		AttributeTargets.Field | 
		AttributeTargets.Event | 
		AttributeTargets.GenericParameter | 
		AttributeTargets.Parameter | 
		AttributeTargets.Property | 
		AttributeTargets.ReturnValue, 
		AllowMultiple = false, 
		Inherited = false)]
	internal sealed class NullableAttribute : Attribute
	{
		/// <summary>
		/// An array of annotations for each type.
		/// </summary>
		public readonly byte[] NullableFlags;

		/// <summary>
		/// Used in the case that all the annotations are the same.
		/// </summary>
		/// <param name="value">A single annotation that should be applied to all types.</param>
		public NullableAttribute(byte value)
		{
			// One flag applies to every type in the signature: 0 oblivious, 1 not annotated, 2
			// annotated.
			NullableFlags = new[] { value };
		}

		/// <summary>
		/// An array of annotations for each type.
		/// </summary>
		/// <param name="value">The annotations for all the types (can be recursive) that this attribute applies to.</param>
		public NullableAttribute(byte[] value)
		{
            // The array is kept as passed, not copied, with one flag per type in nesting order.
            NullableFlags = value;
		}
    }
}

namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Contains the default C# nullability state for types in the annotated scope.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Class |
		AttributeTargets.Delegate |
		AttributeTargets.Interface |
		AttributeTargets.Method |
		AttributeTargets.Struct,
		AllowMultiple = false, 
		Inherited = false)]
	internal sealed class NullableContextAttribute : Attribute
	{
		/// <summary>
		/// Uses the same encoding as the NullableAttribute flags. It is the default for members in
		/// this scope that carry no [Nullable] of their own.
		/// </summary>
		public readonly byte Flag;

		/// <summary>
		/// Used to also specify default nullability for items in the current scope if they are not annotated with a different [Nullable]
		/// </summary>
		public NullableContextAttribute(byte value)
		{
            Flag = value;
		}
	}
}

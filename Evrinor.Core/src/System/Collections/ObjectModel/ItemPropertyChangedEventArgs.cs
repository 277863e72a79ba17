/*
 * Property-changed arguments that also carry the index of the collection item that raised the
 * change.
 */
using System.ComponentModel;

namespace System.Collections.ObjectModel
{
	public class ItemPropertyChangedEventArgs : PropertyChangedEventArgs
	{
		public int CollectionIndex { get; }

		public ItemPropertyChangedEventArgs(int index, string name) : base(name)
		{
			CollectionIndex = index;
		}

		/// <summary>
		/// Copies PropertyName from the item's own event, so index 3 with "City" gives
		/// CollectionIndex 3 and PropertyName "City". Passing null args throws.
		/// </summary>
		public ItemPropertyChangedEventArgs(int index, PropertyChangedEventArgs args)
			: this(index, args.PropertyName)
		{
		}
	}
}

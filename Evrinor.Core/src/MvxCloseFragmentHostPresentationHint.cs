/*
 * Marker presentation hint with no bundle; a presenter can only tell it apart by its type.
 */
using MvvmCross.ViewModels;

namespace Evrinor.Core
{
    public class MvxCloseFragmentHostPresentationHint : MvxPresentationHint
    {
        public MvxCloseFragmentHostPresentationHint() : base((MvxBundle)null)
        { }
    }
}

/*
 * Presentation hints for navigating back. The non-generic hint can name the view model type to
 * return to, along with a default request for it. The generic form fills these in from its type
 * argument, which must be an MvxViewModel.
 */
using MvvmCross.ViewModels;
using System;

namespace Evrinor.Core
{
    public class MvxGoBackPresentationHint<TMvxViewModel> : MvxGoBackPresentationHint where TMvxViewModel : MvxViewModel
    {
        public MvxGoBackPresentationHint() : base(typeof(TMvxViewModel))
        { }
    }

    public class MvxGoBackPresentationHint : MvxPresentationHint
    {
        public Type ViewModelToNavigateBackTo { get; protected set; }
        public MvxViewModelRequest ViewModelRequest { get; protected set; }

        /// <summary>
        /// Back to the parent screen, whichever it is; carries no bundle and no request.
        /// </summary>
        public MvxGoBackPresentationHint() : base((MvxBundle)null)
        { }

        public MvxGoBackPresentationHint(Type mvxViewModel) : base((MvxBundle)null)
        {
            ViewModelToNavigateBackTo = mvxViewModel;
            // The request is built from the type alone, so it carries no extra navigation data
            // from this hint.
            ViewModelRequest = MvxViewModelRequest.GetDefaultRequest(mvxViewModel);
        }
    }
}

/*
 * Extends a route overview with caller-supplied stop and pieces labels. It adds start-time and
 * tangling-leg flags computed once in the constructor and never updated. BaseTextSource creates a
 * binder for the base view model's texts on first use.
 */
using MvvmCross.Localization;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.ViewModels;

namespace Evrinor.Core.PresentableModels
{
    public class PresentableRouteOverview : RouteOverview
    {
        private MvxLanguageBinder _baseTextSource;

        public PresentableRouteOverview(RouteOverview overview, string stopText, string piecesText) : base(overview)
        {
            StopText = stopText;
            PiecesText = piecesText;
            HasStartTime = overview.ExpectedStartTime.HasValue;
            HasTanglingLegs = overview.AmountOfTanglingLegs > 0;
        }

        public string StopText { get; set; }

        public string PiecesText { get; set; }

        public bool HasStartTime { get; private set; }

        public bool HasTanglingLegs { get; private set; }

        public IMvxLanguageBinder BaseTextSource
            => _baseTextSource = _baseTextSource ?? new MvxLanguageBinder("Evrinor", nameof(BaseViewModel));
    }
}

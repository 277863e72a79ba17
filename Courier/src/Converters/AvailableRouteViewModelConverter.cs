/*
 * Puts construction of AvailableRouteViewModel behind an interface, so callers get view models
 * through IAvailableRouteViewModelConverter and do not call the constructor.
 */
using Courier.Converters.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.ViewModels;
using ReactiveUI;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;

namespace Courier.Converters
{
    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    public class AvailableRouteViewModelConverter : IAvailableRouteViewModelConverter
    {
        /// <inheritdoc />
        public AvailableRouteViewModel ToRouteViewModel(RouteDescription routeDescription, bool isDriving, bool groupHead, ReactiveCommand<Unit, bool> stopRouteCommand, ReactiveCommand<Unit, RouteItemDetailsArgs> backToRouteCommand)
        {
            // Passes every argument straight through; the two commands are handed over as given,
            // not created here.
            return new AvailableRouteViewModel(routeDescription, isDriving, groupHead, stopRouteCommand, backToRouteCommand);
        }
    }
}

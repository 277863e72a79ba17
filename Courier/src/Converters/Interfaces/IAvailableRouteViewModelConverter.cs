using System.Reactive;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.ViewModels;
using ReactiveUI;

namespace Courier.Converters.Interfaces
{
    public interface IAvailableRouteViewModelConverter
    {
        /// <summary>
        /// A row of the route list. isCurrent marks the route being driven and showDate the first
        /// route of a day; the commands stop that route and go back to it.
        /// </summary>
        AvailableRouteViewModel ToRouteViewModel(
            RouteDescription route,
            bool isCurrent,
            bool showDate,
            ReactiveCommand<Unit, bool> stopCommand,
            ReactiveCommand<Unit, RouteItemDetailsArgs> backCommand);
    }
}

/*
 * View model members for the current position, a location service and address navigation.
 */
using System.Windows.Input;
using Evrinor.Core.Models;

namespace Evrinor.Core.Interfaces
{
    public interface ILocationsViewModel
    {
        ICommand NavigateToAddress { get; }

        GeoLocation CurrentPosition { get; set; }

        ILocationService LocationService { get; }
    }
}

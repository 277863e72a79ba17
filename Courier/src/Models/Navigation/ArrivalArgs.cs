using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the arrival screen of a stop; Grouped picks the one for several assignments at once.
    /// </summary>
    public class ArrivalArgs : INavigationArgs
    {
        public ArrivalArgs(string routeId, string companyId, string stopId, bool isForDriving, bool grouped)
        {
            RouteId = routeId;
            CompanyId = companyId;
            StopId = stopId;
            IsForDriving = isForDriving;
            Grouped = grouped;
        }

        public string RouteId { get; }

        public string CompanyId { get; }

        public string StopId { get; }

        public bool IsForDriving { get; }

        public bool Grouped { get; }
    }
}

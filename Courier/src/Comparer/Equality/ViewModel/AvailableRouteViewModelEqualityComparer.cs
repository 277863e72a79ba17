using System;
using System.Collections.Generic;
using Courier.ViewModels;

namespace Courier.Comparer.Equality.ViewModel
{
    /// <summary>
    /// Two route rows are equal when they show the same: the view models copy their values once,
    /// so any change of a shown value needs a new row.
    /// </summary>
    public sealed class AvailableRouteViewModelEqualityComparer : IEqualityComparer<AvailableRouteViewModel>
    {
        public bool Equals(AvailableRouteViewModel x, AvailableRouteViewModel y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;
            return x.Id == y.Id
                   && x.CompanyId == y.CompanyId
                   && x.Name == y.Name
                   && x.StartTimeUtc == y.StartTimeUtc
                   && x.EndTimeUtc == y.EndTimeUtc
                   && x.RouteStatus == y.RouteStatus
                   && x.VehicleType == y.VehicleType
                   && x.IsDriving == y.IsDriving
                   && x.GroupHead == y.GroupHead;
        }

        public int GetHashCode(AvailableRouteViewModel obj) =>
            obj is null ? 0 : HashCode.Combine(obj.Id, obj.CompanyId);
    }
}

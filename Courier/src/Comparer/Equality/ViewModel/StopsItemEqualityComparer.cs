using System;
using System.Collections.Generic;
using Courier.ViewModels;
using Courier.ViewModels.Interfaces;

namespace Courier.Comparer.Equality.ViewModel
{
    /// <summary>
    /// Two rows of the stops list are equal when they are of the same kind and show the same
    /// values; the rows copy their values once, so a changed item needs a new row.
    /// </summary>
    public sealed class StopsItemEqualityComparer : IEqualityComparer<IStopsItem>
    {
        public bool Equals(IStopsItem x, IStopsItem y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null || x.GetType() != y.GetType())
                return false;
            if (x.Id != y.Id || x.SequenceNumber != y.SequenceNumber || x.Completed != y.Completed)
                return false;
            return (x, y) switch
            {
                (StopViewModel a, StopViewModel b) =>
                    a.IsNext == b.IsNext
                    && a.EtaUtc == b.EtaUtc
                    && a.ReceiverName == b.ReceiverName
                    && a.Address == b.Address
                    && a.ArriveAfterUtc == b.ArriveAfterUtc
                    && a.ArriveBeforeUtc == b.ArriveBeforeUtc,
                (PauseViewModel a, PauseViewModel b) =>
                    a.IsNext == b.IsNext
                    && a.Time == b.Time
                    && a.Duration == b.Duration,
                _ => true
            };
        }

        public int GetHashCode(IStopsItem obj) =>
            obj is null ? 0 : HashCode.Combine(obj.GetType(), obj.Id);
    }
}

/*
 * Saves popup dismissals and reads one back by route and company id.
 */
using Courier.Models;
using System;
using System.Reactive;

namespace Courier.Storage.Interfaces
{
    public interface INotDrivingPopupDismissalStorage
    {
        IObservable<Unit> Save(PopupDismissal value);

        IObservable<PopupDismissal> Get(string routeId, string companyId);
    }
}

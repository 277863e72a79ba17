using System.Collections.Generic;
using System.Linq;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Notifications;

namespace Evrinor.Ui.Droid.Cloud.Services
{
    /// <summary>
    /// The notification text of a stop: street and house number first, then postcode and city, then
    /// the number of parcels.
    /// </summary>
    public class EvrinorNotificationBuilder : IEvrinorNotificationBuilder
    {
        public NotificationContent GenerateNotificationContent(DeliveryAddress deliveryAddress)
        {
            var address = deliveryAddress?.Location?.ReadableAddress;
            var firstLine = address == null ? string.Empty
                : $"{address.StreetName} {address.HouseNumber}{address.HouseNumberAddition}".Trim();
            var content = new List<string>();
            if (address != null)
                content.Add($"{address.Zipcode} {address.City}".Trim());
            if (deliveryAddress?.Parcels != null)
                content.Add(deliveryAddress.Parcels.Count.ToString());
            return new NotificationContent(firstLine, content.Where(line => line.Length > 0).ToList());
        }
    }
}

/*
 * Route payload with the manage date, start and end locations, an endpoint arrival time and the
 * tour legs. TourLegs is created empty in the constructor and has a private setter, so legs are
 * added to that list rather than the list being replaced.
 */
using System.Collections.Generic;
using Evrinor.Core.Models.Utils;
using System;

namespace Evrinor.Service.Refit.RestObjects
{
    public class Parcels
    {
        public Parcels()
        {
            this.TourLegs = new List<Parcel>();
        }

        public ulong ManageDate { get; set; }

        /// <summary>
        /// Computed on every read from ManageDate through Utils; it has no setter, so ManageDate
        /// alone holds the date.
        /// </summary>
        public DateTime RouteDateUtc
        {
            get
            {
                return Utils.UnixTimeInMilisecondsToDateTimeUtc(ManageDate);
            }
        }

        public int EndpointArrivalTime { get; set; }
        public Location StartLocation { get; set; }
        public Location EndpointLocation { get; set; }

        public List<Parcel> TourLegs { get; private set; }
    }
}

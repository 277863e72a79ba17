/*
 * Approximates the ground distance between two coordinates with a flat equirectangular projection,
 * which is accurate enough for short distances.
 */
using System;
using Courier.Models;
using Courier.Services.Interfaces;

namespace Courier.Services
{
    public class DistanceService : IDistanceService
    {
        private const int EarthRadiusMeters = 6371000; // in meters

        public double CalculateDistanceMeters(Coordinates first, Coordinates second)
        {
            var lat1Rad = ToRad(first.Longitude);
            var lat2Rad = ToRad(second.Longitude);
            var long1Rad = ToRad(first.Latitude);
            var long2Rad = ToRad(second.Latitude);

            var dLon = (lat2Rad - lat1Rad) * Math.Cos((long1Rad + long2Rad) / 2);
            var dLat = long2Rad - long1Rad;

            return EarthRadiusMeters * Math.Sqrt(dLon * dLon + dLat * dLat);
        }

        private static double ToRad(double degree)
        {
            return degree * Math.PI / 180;
        }
    }
}

/*
 * Computes the distance in metres between two coordinate pairs, returned as a double.
 */
using Courier.Models;

namespace Courier.Services.Interfaces
{
    public interface IDistanceService
    {
        double CalculateDistanceMeters(Coordinates first, Coordinates second);
    }
}

/*
 * An immutable holder for a StartEndLocationType value, a flag for whether locations remain, and a
 * vehicle type. All three are set once by the constructor.
 */
using Evrinor.Core.Models;

namespace Evrinor.Core.ViewModels.InitParams
{
    public class StartEndLocationViewModelInitParams
    {
        public StartEndLocationType Type { get; }
        public bool StillHasLocations { get; }
        public VehicleType VehicleType { get; }
        
        public StartEndLocationViewModelInitParams(StartEndLocationType type, bool stillHasLocations, VehicleType vehicleType)
        {
            Type = type;
            StillHasLocations = stillHasLocations;
            VehicleType = vehicleType;
        }
    }
}

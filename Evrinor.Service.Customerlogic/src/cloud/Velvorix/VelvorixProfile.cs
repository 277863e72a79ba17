/*
 * Makes VelvorixLogic the customer logic that the container hands out for IEvrinorCustomerLogic,
 * through the profile's RegisterCustomerServiceImplementations override.
 */
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.Velvorix
{
    using MvvmCross;

    public class VelvorixProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Lazily created single VelvorixLogic shared by all parcels.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, VelvorixLogic>();
        }

    }
}

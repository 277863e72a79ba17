/*
 * Registers a lazily built singleton DraneTixLogic with the crisp flag off, so this profile never
 * adds the alcohol branches.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.DraneTix
{
    public sealed class DraneTixProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic>(() => new DraneTixLogic(false));
        }
    }
}

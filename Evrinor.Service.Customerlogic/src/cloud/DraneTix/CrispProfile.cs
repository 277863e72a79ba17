using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud.DraneTix;

namespace Evrinor.Service.Customerlogic.Cloud.DraneTix
{
    /// <summary>
    /// Registers DraneTixLogic in its Crisp variant instead of a separate logic class.
    /// </summary>
    public sealed class CrispProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // A factory is used because the constructor needs the crisp flag, which a plain type
            // registration cannot pass.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic>(() =>
            {
                return new DraneTixLogic(crisp: true);
            });
        }
    }
}

using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud.NorriFen;

namespace Evrinor.Service.Customerlogic.Cloud.NorriFen
{
    using MvvmCross;

    public class NorriFenProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // One NorriFenLogic instance, created on first resolve, serves every parcel.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, NorriFenLogic>();
        }

    }
}

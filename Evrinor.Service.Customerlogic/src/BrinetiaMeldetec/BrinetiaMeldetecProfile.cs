using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.BrinetiaMeldetec
{
    /// <summary>
    /// Profile that makes BrinetiaMeldetecCustomerLogic the customer logic for this customer.
    /// </summary>
    public sealed class BrinetiaMeldetecProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Lazy singleton: the logic is built on first resolve and then shared by every caller.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, BrinetiaMeldetecCustomerLogic>();
        }
    }
}

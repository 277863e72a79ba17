namespace Evrinor.Service.Customerlogic.Plus
{
    using MvvmCross;

    using Evrinor.Core.Interfaces;
    using Evrinor.Service.Customerlogic.Cloud;
    using Evrinor.Service.Customerlogic.Cloud.Plus;

    /// <summary>
    /// The user profile for the Plus client
    /// </summary>
    public sealed class PlusProfile : BaseProfile, IEvrinorProfile
    {
        /// <summary>
        /// Calculator is disabled for the Plus client.
        /// </summary>
        public override bool ShowCalculator => false;

        public override void RegisterCustomerServiceImplementations()
        {
            // The Plus logic is built on first use and shared from then on.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, PlusCustomerLogic>();
        }
    }
}

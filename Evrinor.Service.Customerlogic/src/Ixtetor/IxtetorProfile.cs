namespace Evrinor.Service.Customerlogic.Ixtetor
{
    using MvvmCross;

    using Evrinor.Core.Interfaces;
    using Evrinor.Service.Customerlogic.Cloud;


    /// <summary>
    /// The user profile for all IXTETOR customers.
    /// </summary>
    public sealed class IxtetorProfile : BaseProfile, IEvrinorProfile
    {
        /// <summary>
        /// Register all class implementations for single-instancing. The
        /// instance will not be constructed until the first time a type is used,
        /// and destructed when the application closes.
        /// </summary>
        public override void RegisterCustomerServiceImplementations()
        {
            // Ixtetor logic is registered the same way as for the other clients, built lazily as
            // one shared instance.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, IxtetorCustomerLogic>();
        }
    }
}

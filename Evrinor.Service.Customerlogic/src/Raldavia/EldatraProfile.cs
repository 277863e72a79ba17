using QualaDor.Reporter.Lib.Core.Domain;

using MvvmCross;

using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;


namespace Evrinor.Service.Customerlogic.Raldavia
{
    /// <summary>
    /// The user profile for all Eldatra customers.
    /// </summary>
    public sealed class EldatraProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Eldatra logic is built lazily and kept as a single shared instance.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, EldatraCustomerLogic>();
        }

        /// <summary>
        /// Lets drivers handle several parcels at once, which uses the questionary shared through
        /// GetSurveyForParcels.
        /// </summary>
        public override bool GroupedHandlingSupported => true;
    }
}

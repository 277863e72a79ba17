/*
 * Configures the DorvaBex customer profile on top of BaseProfile. It registers
 * DorvaBexCustomerLogic as the lazily built IEvrinorCustomerLogic singleton and turns off address
 * adding, uncleansed stops, the map, password saving and route-deviation prompts. It also requires
 * location services, enables grouped handling and stretches location upload and route polling to
 * ten minutes.
 */
using System;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;
using MvvmCross;

namespace Evrinor.Service.Customerlogic.DorvaBex
{
    public sealed class DorvaBexProfile : BaseProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, DorvaBexCustomerLogic>();
        }

        public override bool AddAddress => false;
        public override bool AllowUncleansedStops => false;

        /// <inheritdoc/>
        public override bool AllowShowingOfMap => false;
        public override TimeSpan LocationUploadDelay => TimeSpan.FromMinutes(10);
        public override TimeSpan RoutePollingInterval => TimeSpan.FromMinutes(10);

        public override void RegisterTerminology()
        {
            // If no terminology builder is registered, TryResolve leaves builder null, and the
            // null-conditional call then skips loading instead of throwing.
            Mvx.TryResolve(out IMvxTerminologyProviderBuilder builder);
            builder?.LoadResources("Parcel");
        }

        /// <inheritdoc/>
        public override bool AllowSavingOfPassword => false;

        public override bool IsLocationServiceRequired => true;
        
        public override bool AskIfDeviateFromRoute => false;

        public override bool GroupedHandlingSupported => true;
    }
}

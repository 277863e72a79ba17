/*
 * ProfileFactory selects this profile for seven domains, including "naturals" and "homie", so
 * those domains get the logic that adds a default survey to parcels lacking one.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace evrinor.service.customerlogic.cloud.CustomerWithDefaultSurvey
{
    public class CustomerWithDefaultSurveyProfile : BaseProfile
    {
        /// <summary>
        /// Registers CustomerWithDefaultSurveyLogic as the lazily created singleton
        /// IEvrinorCustomerLogic.
        /// </summary>
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, CustomerWithDefaultSurveyLogic>();
        }
    }
}

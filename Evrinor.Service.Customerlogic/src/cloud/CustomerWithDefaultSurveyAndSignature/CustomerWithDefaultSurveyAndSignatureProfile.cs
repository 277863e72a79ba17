/*
 * ProfileFactory selects this profile for eight domains, among them "quadero" and "dev". It
 * registers CustomerWithDefaultSurveyAndSignatureLogic as the lazily built singleton
 * IEvrinorCustomerLogic.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace evrinor.service.customerlogic.cloud.CustomerWithDefaultSurveyAndSignature
{
    public class CustomerWithDefaultSurveyAndSignatureProfile : BaseProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, CustomerWithDefaultSurveyAndSignatureLogic>();
        }
    }
}

/*
 * Supplies a default survey to parcels that lack one. UpdateParcel calls CreateSurvey only when
 * Survey is null, and CreateSurvey asks EvriNorSurveyService for a survey with the store-closed
 * option switched on.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.Survey;

namespace Evrinor.Service.Customerlogic.Cloud.Selnevio
{
    public class SelnevioLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey == null)
            {
                // Only a null Survey is filled, so an existing one is never overwritten.
                parcelToUpdate.Survey = this.CreateSurvey();
            }
            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {
            // HasStoreClosedEnabled is the single option changed from its default.
            return EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions
            {
                HasStoreClosedEnabled = true,
            });
        }
    }
}

/*
 * Gives each parcel passed to UpdateParcel a default survey from default SurveyOptions when its
 * Survey is null. Otherwise the parcel is returned unchanged, always as the same instance. This
 * matches the behavior of CustomerWithDefaultSurveyLogic.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Enums;
using Evrinor.Service.Customerlogic.Cloud;

namespace evrinor.service.customerlogic.cloud.Decathlon
{
    public class DecathlonLogic : CloudCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // A survey that is already present is kept, so repeated updates do not replace it.
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = CreateSurvey();
            }

            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {

            var surveyOptions = new SurveyOptions();


            return EvriNorSurveyService.GenerateDefaultSurvey(surveyOptions);
        }
    }
}

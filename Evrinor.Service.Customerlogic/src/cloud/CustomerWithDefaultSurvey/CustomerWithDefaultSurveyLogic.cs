/*
 * Gives parcels a default survey built from default SurveyOptions when they have none. The parcel
 * is changed in place and the same instance is returned.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Enums;
using Evrinor.Service.Customerlogic.Cloud;

namespace evrinor.service.customerlogic.cloud.CustomerWithDefaultSurvey
{
    public class CustomerWithDefaultSurveyLogic : CloudCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // Only a missing survey is generated, so calling this again leaves an existing survey
            // as it is.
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

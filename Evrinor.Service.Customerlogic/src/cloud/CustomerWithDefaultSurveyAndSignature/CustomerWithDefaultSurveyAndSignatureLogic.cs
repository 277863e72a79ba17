/*
 * Works like the plain default-survey logic, but the generated survey has its signature option
 * enabled. UpdateParcel fills a null Survey in place and returns the same parcel, and leaves an
 * existing survey untouched.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Enums;
using Evrinor.Service.Customerlogic.Cloud;

namespace evrinor.service.customerlogic.cloud.CustomerWithDefaultSurveyAndSignature
{
    public class CustomerWithDefaultSurveyAndSignatureLogic : CloudCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = CreateSurvey();
            }

            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {

            // HasSignatureOptionEnabled is the only option set here. Every other option keeps its
            // SurveyOptions default.
            var surveyOptions = new SurveyOptions()
            {
                HasSignatureOptionEnabled = true,
            };


            return EvriNorSurveyService.GenerateDefaultSurvey(surveyOptions);
        }
    }
}

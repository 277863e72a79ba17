/*
 * Fills a missing parcel survey with a generated default one. UpdateParcel only calls CreateSurvey
 * when Survey is null, and CreateSurvey enables the signature option before asking
 * EvriNorSurveyService to build the survey.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.Survey;

namespace Evrinor.Service.Customerlogic.Cloud.Ellavex
{
    public class EllaVexLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // An existing survey is left in place.
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = this.CreateSurvey();
            }
            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {
            // HasSignatureOptionEnabled is the only option changed from a fresh SurveyOptions.
            return EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions
            {
                HasSignatureOptionEnabled = true
            });
        }

    }
}

/*
 * Attaches a survey to a parcel that has none. UpdateParcel calls CreateSurvey only when Survey is
 * null, and CreateSurvey asks EvriNorSurveyService for a default survey built from unchanged
 * SurveyOptions.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.Survey;

namespace Evrinor.Service.Customerlogic.Cloud.DorteZa
{
    public class DorteZaLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // A parcel that already has a survey is returned unchanged, so repeated calls do not
            // replace it.
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = this.CreateSurvey();
            }
            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {
            return EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions());
        }

    }
}

/*
 * Gives parcels without a survey one built by EvriNorSurveyService. UpdateParcel checks for a null
 * Survey first, and CreateSurvey passes a SurveyOptions left at its defaults.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.Survey;

namespace Evrinor.Service.Customerlogic.Cloud.LormeZa
{
	public class LormeZaLogic : CloudCustomerLogic, IEvrinorCustomerLogic
	{
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // If a survey is already present, nothing is replaced and the parcel is returned as it
            // is.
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

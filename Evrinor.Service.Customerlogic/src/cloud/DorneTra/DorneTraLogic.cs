/*
 * Customer logic that gives each parcel without a survey the default survey, built by the lazily
 * resolved survey service from a new SurveyOptions. A parcel that already has a survey keeps it,
 * so repeated UpdateParcel calls never replace an existing survey.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Service.Customerlogic.Cloud.DorneTra
{
    public class DorneTraLogic : CloudCustomerLogic, IEvrinorCustomerLogic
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
            return this.EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions());
        }
    }
}

/*
 * Attaches a default survey, built from new default SurveyOptions, to a parcel passed to
 * UpdateParcel that has none, and returns the same parcel object. A parcel that already has a
 * survey is left as it is.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.EvvoTro
{
    public class EvvoTroLogic : CloudCustomerLogic, IEvrinorCustomerLogic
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
            return EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions());
        }
    }
}

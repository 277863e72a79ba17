/*
 * Gives a parcel passed to UpdateParcel a default survey, built from new default SurveyOptions, if
 * it has none. A parcel that already carries a survey is returned unchanged.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.Beldavan
{
    public class BeldavanLogic : CloudCustomerLogic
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

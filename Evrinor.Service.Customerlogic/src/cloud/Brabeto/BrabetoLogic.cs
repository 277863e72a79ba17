/*
 * Gives a parcel a survey only when it has none: UpdateParcel fills an empty Survey from
 * CreateSurvey, which hands default SurveyOptions to EvriNorSurveyService.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using MvvmCross;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.Survey;

namespace Evrinor.Service.Customerlogic.Cloud.Brabeto
{
    public class BrabetoLogic : CloudCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // An existing survey is kept, so later calls leave the parcel as it is and return the
            // same instance.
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

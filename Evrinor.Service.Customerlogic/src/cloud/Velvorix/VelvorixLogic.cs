/*
 * Gives a parcel without a survey the default survey from EvriNorSurveyService, and returns a
 * parcel that already has one unchanged.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.Velvorix
{
    using QualaDor.Reporter.Lib.Core.Domain;

    public class VelvorixLogic : CloudCustomerLogic, IEvrinorCustomerLogic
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
            // A new SurveyOptions with its default values is passed on each call.
            return EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions());
        }
    }
}

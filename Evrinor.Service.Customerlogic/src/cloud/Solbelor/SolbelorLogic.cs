using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.Solbelor
{
    /// <summary>
    /// Attaches the default survey only to parcels that lack one; the logic is otherwise identical
    /// to Beldavan.
    /// </summary>
    public class SolbelorLogic : CloudCustomerLogic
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
            // Each call creates a new default survey from default options.
            return EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions());
        }
    }
}

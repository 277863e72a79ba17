/*
 * Gives parcels that have no survey a default survey built from plain SurveyOptions. A parcel that
 * already has a survey is returned unchanged, so repeated calls keep the first survey.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.Fietskoerier
{
  public class FietsKoerierLogic : CloudCustomerLogic, IEvrinorCustomerLogic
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

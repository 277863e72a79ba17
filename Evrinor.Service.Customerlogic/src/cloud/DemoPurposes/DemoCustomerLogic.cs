/*
 * Gives demo parcels the default survey with its signature option enabled, filling in only parcels
 * that have no survey yet. For a selection of parcels, it builds one such survey and maps each of
 * its questions to every selected parcel id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Service.Customerlogic.Cloud.DemoPurposes
{
  public class DemoCustomerLogic : CloudCustomerLogic, IEvrinorCustomerLogic
  {
    public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
    {
      if (parcelToUpdate.Survey != null)
      {
        return parcelToUpdate;
      }

      parcelToUpdate.Survey = CreateSurvey();
      
      return parcelToUpdate;
    }

    public override Tuple<Questionary, QuestionToParcelMapper> GetSurveyForParcels(IEnumerable<Parcel> selectedParcels, Address address)
    {
      var mapper = new QuestionToParcelMapper();
      var parcelIds = selectedParcels.Select(p => p.ParcelId);
      var survey = CreateSurvey();

      foreach (var question in survey.Questions)
      {
        // The same deferred ParcelId query is passed for every question, so with parcels A and B
        // and a three-question survey, each of the three question ids maps to both A and B.
        mapper.Add(question.QuestionId, parcelIds);
      }

      return Tuple.Create(survey, mapper);
    }

    private Questionary CreateSurvey()
    {
      return EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions {HasSignatureOptionEnabled = true});
    }
  }
}

/*
 * Builds a default survey with two extra integer questions and gives it to parcels that have none.
 * UpdateParcel creates the survey only when Survey is null. CreateSurvey makes both questions with
 * NumberQuestion, then passes them and the signature flag to EvriNorSurveyService through
 * SurveyOptions.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Survey;
using QualaDor.Reporter.Lib.Core.Domain;

namespace Evrinor.Service.Customerlogic.Cloud.ElneLin
{
    public class ElneLinLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = this.CreateSurvey();
            }
            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {
            // Both questions use the helper defaults: optional, Value 0, range 0 to 100.
            IntegerQuestion hoeveelAfgeleverd = NumberQuestion("hoeveel_colli_afgeleverd", "Hoeveel colli afgeleverd");
            IntegerQuestion hoeveelColliAfgeleverdBuren = NumberQuestion("hoeveel_colli_afgeleverd_buren", "Hoeveel colli afgeleverd");
            
            // The first question goes in as ExtraDoneQuestion and the second as
            // ExtraNeighbourQuestion.
            return EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions
            {
                ExtraDoneQuestion = hoeveelAfgeleverd,
                HasSignatureOptionEnabled = true,
                ExtraNeighbourQuestion = hoeveelColliAfgeleverdBuren
            });
        }

        /// <summary>
        /// maxValue comes before minValue in the parameter list, so NumberQuestion(id, text, true,
        /// 50) sets the maximum to 50 and keeps the minimum at 0.
        /// </summary>
        private static IntegerQuestion NumberQuestion(string questionId, string questionDescription, bool obligatory = false, int maxValue = 100, int minValue = 0)
        {
            return new IntegerQuestion()
            {
                QuestionId = questionId,
                Description = questionDescription,
                Obligatory = obligatory,
                Value = 0,
                MinValue = minValue,
                MaxValue = maxValue
            };
        }
    }
}

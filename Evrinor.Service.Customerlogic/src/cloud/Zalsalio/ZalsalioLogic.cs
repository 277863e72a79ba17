/*
 * Attaches a crate-return survey to a parcel that has none and returns the same parcel. The survey
 * asks whether as many crates came back as were delivered. The "No" answer is linked to an
 * obligatory integer question for the number actually taken back. A parcel that already has a
 * survey keeps it.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using System;

namespace Evrinor.Service.Customerlogic.Cloud.Zalsalio
{
    public class ZalsalioLogic : CloudCustomerLogic, IEvrinorCustomerLogic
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
            var surveyResult = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };

            // Kept as a variable so the identical object appears in PossibleOptions and in the
            // AddLink call below.
            var noOption = new SingleChoiceOption
            {
                QuestionId = "No",
                Text = "Nee"
            };

            var surveyQuestion = new MultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Heb je evenveel kisten teruggenomen als geleverd?",
                Obligatory = true,
                QuestionId = "AllesTerugGenomen",
                PossibleOptions = {
                    new SingleChoiceOption
                                {
                                    QuestionId = "Yes",
                                    Text = "Ja"
                                },
                                noOption
                }
            };
            // An IntegerQuestion whatever the variable name suggests; no MinValue or MaxValue is
            // set here.
            var stringQuestion = new IntegerQuestion
            {
                QuestionId = "AantalKistenTerugGenomen",
                Description = "Hoeveel kisten heb je teruggenomen?",
                Obligatory = true
            };
            // Uses the single-option overload of AddLink, unlike the list form used for the stop
            // survey, to pair the "No" option with Equal.
            surveyQuestion.AddLink(noOption, QualaDor.Reporter.Lib.Core.Evaluator.EqualityEnum.Equal, stringQuestion);
            surveyResult.Questions.Add(surveyQuestion);
            surveyResult.Questions.Add(stringQuestion);
            surveyResult.FirstQuestion = surveyQuestion;
            return surveyResult;
        }
    }
}

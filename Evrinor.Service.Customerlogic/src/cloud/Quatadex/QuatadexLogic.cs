/*
 * Gives each parcel that lacks a survey a single obligatory stop-handling question with three
 * outcomes. Choosing the "can not take" outcome links to an obligatory free-text reason question.
 * The three constants serve as the option ids that the answers carry. The parcel is mutated in
 * place and returned, and a survey it already has is kept.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using System;
using System.Collections.Generic;

namespace Evrinor.Service.Customerlogic.Cloud.Quatadex
{
    public class QuatadexLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        const string PICKED_UP = "OPGEHAALD";
        const string NOT_AT_LOCATION = "NIET_AANGETROFFEN";
        const string CAN_NOT_TAKE = "NEEM_IK_NIET_MEE";
        /// <summary>
        /// Only a null Survey triggers creation, so the Guid assigned at first creation stays with
        /// the parcel.
        /// </summary>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey == null)
            {
                var survey = CreateStartStopSurvey();
                parcelToUpdate.Survey = survey;
            }
            return parcelToUpdate;
        }

        private Questionary CreateStartStopSurvey()
        {
            var surveyResult = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };

            // Held in a variable because the same instance must be both offered as an option and
            // passed to AddLink below; a separately built option with equal values would be a
            // different object.
            var canNotTakeOption = new SingleChoiceOption
            {
                QuestionId = CAN_NOT_TAKE,
                Text = "Neem ik niet mee"
            };

            var surveyQuestion = new MultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Afmelding",
                Obligatory = true,
                QuestionId = "StopAfhandeling",
                PossibleOptions = {
                    new SingleChoiceOption
                                {
                                    QuestionId = PICKED_UP,
                                    Text = "Opgehaald"
                                },
                                new SingleChoiceOption
                                {
                                    QuestionId = NOT_AT_LOCATION,
                                    Text = "Niet aangetroffen"
                                },
                                canNotTakeOption
                }
            };
            var stringQuestion = new StringQuestion
            {
                QuestionId = "reden_niet_meegenomen",
                Description = "Waarom neem je dit niet mee?",
                Obligatory = true
            };
            // Uses the list overload of AddLink, pairing the can-not-take option with
            // EqualityEnum.Equal and the reason question.
            surveyQuestion.AddLink(new List<SingleChoiceOption>
            {
                canNotTakeOption
            }, EqualityEnum.Equal, stringQuestion);
            // The choice question is added first and set as FirstQuestion; the reason question
            // gets no DefaultNextQuestion link from it and is tied in only through AddLink.
            surveyResult.Questions.Add(surveyQuestion);
            surveyResult.Questions.Add(stringQuestion);
            surveyResult.FirstQuestion = surveyQuestion;
            return surveyResult;
        }
    }
}

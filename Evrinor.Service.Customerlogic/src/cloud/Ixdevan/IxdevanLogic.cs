/*
 * Builds the start-stop delivery survey without any age-check branches and attaches it to parcels
 * that lack one. UpdateParcel returns early for a parcel with a survey and otherwise calls
 * CreateStartStopSurvey. That method creates a four-option outcome question and links three of its
 * options to a text follow-up through AddLink. The class holds no state beyond its option id
 * constants.
 */
using System;
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.Ixdevan
{
    public class IxdevanLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        private const string DELIVERED = "AFGELEVERD";
        private const string DELIVERED_AS_INSTRUCTED = "AFGELEVERD_VOLGENS_INSTRUCTIE";
        private const string DELIVERED_AT_NEIGHBOURS = "AFGELEVERD_BIJ_BUREN";
        private const string NOT_DELIVERED = "NIET_AFGELEVERD";

        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // An existing survey is kept as it is, so calling this again leaves its questions and
            // id unchanged.
            if (parcelToUpdate.Survey != null) return parcelToUpdate;

            parcelToUpdate.Survey = CreateStartStopSurvey();
            return parcelToUpdate;
        }

        /// <summary>
        /// Unlike DraneTixLogic, this survey has no colli question and sets no DefaultNextQuestion,
        /// so the follow-ups get no next question here.
        /// </summary>
        private Questionary CreateStartStopSurvey()
        {
            // Each call gives the questionary a fresh GUID string as its id.
            var q = new Questionary {UniqueQuestionaryIdId = Guid.NewGuid().ToString()};
            var multipleChoiceQuestion = new MultipleChoiceQuestion
            {
                Description = "Hoe is de bezorging gegaan?",
                Obligatory = true,
                QuestionId = "StopAfhandeling",
                AllowMultipleSelect = false
            };

            var deliveredOption = new SingleChoiceOption
            {
                QuestionId = DELIVERED,
                Text = "Bezorgd bij klant"
            };

            var deliveredAsInstructedOption = new SingleChoiceOption
            {
                QuestionId = DELIVERED_AS_INSTRUCTED,
                Text = "Bezorgd volgens instructie"
            };

            var deliveredAtNeighboursOption = new SingleChoiceOption
            {
                QuestionId = DELIVERED_AT_NEIGHBOURS,
                Text = "Bezorgd bij buren"
            };

            var notDeliveredOption = new SingleChoiceOption
            {
                QuestionId = NOT_DELIVERED,
                Text = "Niet bezorgd"
            };

            multipleChoiceQuestion.PossibleOptions.Add(deliveredOption);
            multipleChoiceQuestion.PossibleOptions.Add(deliveredAsInstructedOption);
            multipleChoiceQuestion.PossibleOptions.Add(deliveredAtNeighboursOption);
            multipleChoiceQuestion.PossibleOptions.Add(notDeliveredOption);

            var failureReason = new StringQuestion
            {
                Description = "Waarom is de bezorging niet gelukt?",
                Obligatory = true,
                QuestionId = "reden_bezorging_mislukt"
            };

            var neighbourReason = new StringQuestion
            {
                Description = "Wat is het adres van de buren?",
                Obligatory = true,
                QuestionId = "adres_buren"
            };

           // Obligatory is false here, unlike the other follow-ups, so the remark after an
           // as-instructed delivery may stay empty.
           var asInstructedRemark = new StringQuestion
           {
               Description = "Opmerkingen?",
               Obligatory = false,
               QuestionId = "opmerking_bezorgd_volgens_instructie"
           };

            // Only three options get a link. For example, "Niet bezorgd" leads to
            // reden_bezorging_mislukt, while "Bezorgd bij klant" has no follow-up attached.
            multipleChoiceQuestion.AddLink(new List<SingleChoiceOption> {notDeliveredOption}, EqualityEnum.Equal, failureReason);
            multipleChoiceQuestion.AddLink(new List<SingleChoiceOption> {deliveredAtNeighboursOption}, EqualityEnum.Equal, neighbourReason);
            multipleChoiceQuestion.AddLink(new List<SingleChoiceOption> {deliveredAsInstructedOption}, EqualityEnum.Equal, asInstructedRemark);

            // All four questions go into the list, and FirstQuestion is set to the outcome
            // question.
            q.Questions.Add(multipleChoiceQuestion);
            q.Questions.Add(failureReason);
            q.Questions.Add(neighbourReason);
            q.Questions.Add(asInstructedRemark);
            q.FirstQuestion = multipleChoiceQuestion;

            return q;
        }
    }
}

/*
 * Builds a start-stop delivery survey and attaches it to parcels that lack one. UpdateParcel
 * decides whether the age check applies and passes that choice to CreateStartStopSurvey.
 * CreateStartStopSurvey links a four-option outcome question to its follow-up questions through
 * AddLink. With the check on, each delivered option leads first to an AlcoholQuestion, whose
 * positive option leads on to the follow-up that the check-off variant links directly. The _crisp
 * flag is set once in the constructor and is the only state.
 */
using System;
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Service.Customerlogic.Cloud.DraneTix
{
    public class DraneTixLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        /// <summary>
        /// When false, no parcel gets the alcohol branches, whatever its remark says.
        /// </summary>
        private readonly bool _crisp;
        private const string DELIVERED = "AFGELEVERD";
        private const string DELIVERED_AS_INSTRUCTED = "AFGELEVERD_VOLGENS_INSTRUCTIE";
        private const string DELIVERED_AT_NEIGHBOURS = "AFGELEVERD_BIJ_BUREN";
        private const string NOT_DELIVERED = "NIET_AFGELEVERD";

        public DraneTixLogic(bool crisp)
        {
            _crisp = crisp;
        }

        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // Once a parcel has a survey, later calls keep it, including its id.
            if (parcelToUpdate.Survey != null) return parcelToUpdate;

            // The age check applies only when the flag is on and the remark contains "nix18" in
            // any letter case. A null Remark counts as not containing it.
            parcelToUpdate.Survey = CreateStartStopSurvey(_crisp && parcelToUpdate.Remark?.ToLowerInvariant().Contains("nix18") == true);
            return parcelToUpdate;
        }

        /// <summary>
        /// hasAlco only changes which question each delivered option links to. All eight questions
        /// are added either way, so with hasAlco false the three AlcoholQuestion objects are in the
        /// list but nothing links to them.
        /// </summary>
        private Questionary CreateStartStopSurvey(bool hasAlco)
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

            // These same option instances are passed to the AddLink calls below to tie each branch
            // to its option.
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

           // This is the only follow-up with Obligatory set to false.
           var asInstructedRemark = new StringQuestion
           {
               Description = "Opmerkingen?",
               Obligatory = false,
               QuestionId = "opmerking_bezorgd_volgens_instructie"
           };

            var nrOfColli = new IntegerQuestion
            {
                Description = "Hoeveel colli heb je afgeleverd?",
                Obligatory = true,
                QuestionId = "colli_afgeleverd"
            };

            // Each AlcoholQuestion links only its PositiveOption onward. For example, with hasAlco
            // true and "Bezorgd bij klant" chosen, the flow goes from StopAfhandeling to nix18,
            // and a positive answer leads on to colli_afgeleverd.
            var alcoQuestion = new AlcoholQuestion { QuestionId = "nix18" };
            alcoQuestion.AddLink(new List<SingleChoiceOption> { alcoQuestion.PositiveOption }, EqualityEnum.Equal, nrOfColli);

            var alcoInstructionQuestion = new AlcoholQuestion { QuestionId = "nix18_instructie" };
            alcoInstructionQuestion.AddLink(new List<SingleChoiceOption> { alcoInstructionQuestion.PositiveOption }, EqualityEnum.Equal, asInstructedRemark);

            var alcoNeighbourQuestion = new AlcoholQuestion { QuestionId = "nix18_buur" };
            alcoNeighbourQuestion.AddLink(new List<SingleChoiceOption> { alcoNeighbourQuestion.PositiveOption }, EqualityEnum.Equal, neighbourReason);

            multipleChoiceQuestion.AddLink(new List<SingleChoiceOption> { notDeliveredOption }, EqualityEnum.Equal, failureReason);
            // The cast to IQuestion gives both arms of the conditional a common type, because
            // AlcoholQuestion and StringQuestion differ.
            multipleChoiceQuestion.AddLink(new List<SingleChoiceOption> { deliveredAtNeighboursOption }, EqualityEnum.Equal, hasAlco ? alcoNeighbourQuestion : (IQuestion)neighbourReason);
            multipleChoiceQuestion.AddLink(new List<SingleChoiceOption> { deliveredAsInstructedOption }, EqualityEnum.Equal, hasAlco ? alcoInstructionQuestion : (IQuestion)asInstructedRemark);
            multipleChoiceQuestion.AddLink(new List<SingleChoiceOption> { deliveredOption }, EqualityEnum.Equal, hasAlco ? alcoQuestion : (IQuestion)nrOfColli);

            // The outcome question and the neighbour and instruction follow-ups get the colli
            // count as DefaultNextQuestion. failureReason and the alcohol questions get no default
            // here.
            multipleChoiceQuestion.DefaultNextQuestion = nrOfColli;
            neighbourReason.DefaultNextQuestion = nrOfColli;
            asInstructedRemark.DefaultNextQuestion = nrOfColli;

            // All eight questions go into the list after the links are wired, and FirstQuestion is
            // set to the outcome question.
            q.Questions.Add(multipleChoiceQuestion);
            q.Questions.Add(failureReason);
            q.Questions.Add(neighbourReason);
            q.Questions.Add(nrOfColli);
            q.Questions.Add(asInstructedRemark);
            q.Questions.Add(alcoQuestion);
            q.Questions.Add(alcoInstructionQuestion);
            q.Questions.Add(alcoNeighbourQuestion);
            q.FirstQuestion = multipleChoiceQuestion;

            return q;
        }
    }
}

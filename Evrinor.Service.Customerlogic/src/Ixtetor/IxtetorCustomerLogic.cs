/*
 * Attaches a Dutch crate-exchange questionnaire to parcels that do not have one yet. UpdateParcel
 * is the entry point and calls CreateQuestionary. CreateQuestionary builds three questions: a
 * required single-select stop outcome, then two required crate counts, each bounded from 0 to 100.
 * Links from the chosen outcome decide which count question comes next, the delivered count leads
 * to the received count by default, and two skipping predicates on the received count check the
 * outcome answer. Each call builds fresh objects with a new GUID id, so no two parcels share a
 * questionnaire.
 */
namespace Evrinor.Service.Customerlogic.Ixtetor
{
    using QualaDor.Reporter.Lib.Core.Domain;
    using QualaDor.Reporter.Lib.Core.Evaluator;
    using QualaDor.Reporter.Lib.Core.Skipping;

    using Evrinor.Core.Models;
    using Evrinor.Service.Customerlogic.Cloud;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Customer logic containing IXTETOR specific predicates.
    /// </summary>
    public class IxtetorCustomerLogic : CloudCustomerLogic
    {
        /// <summary>
        /// Fills in the survey only when it is missing, and changes and returns the same parcel
        /// instance. An existing survey is kept as is, so a second call leaves the first
        /// questionnaire in place. A null parcel throws NullReferenceException when Survey is read.
        /// </summary>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey != null)
            {
                return parcelToUpdate;
            }

            parcelToUpdate.Survey = this.CreateQuestionary();
            return parcelToUpdate;
        }

        public Questionary CreateQuestionary()
        {
            // This is the root question. With AllowMultipleSelect set to false, one outcome is
            // picked, and the Equal links below compare it against a list holding a single option.
            var deliveredStatus = new MultipleChoiceQuestion
            {
                QuestionId = "StopAfhandeling",
                Description = "Hoe is de huidige stop gegaan?",
                Obligatory = true,
                AllowMultipleSelect = false
            };

            // Each option uses its display text as its QuestionId, so changing the text also
            // changes the id.
            var exchange = new SingleChoiceOption { QuestionId = "Kratten gewisseld", Text = "Kratten gewisseld" };
            var notHome = new SingleChoiceOption { QuestionId = "Deelneemster niet thuis", Text = "Deelneemster niet thuis" };
            var cratesNotFound = new SingleChoiceOption { QuestionId = "Kratten niet gevonden", Text = "Kratten niet gevonden" };
            var notParticipant = new SingleChoiceOption { QuestionId = "Deelneemster gestopt", Text = "Deelneemster gestopt" };
            var failedPregnancy = new SingleChoiceOption { QuestionId = "Miskraam", Text = "Miskraam" };
            var addressNotFound = new SingleChoiceOption { QuestionId = "Adres onvindbaar", Text = "Adres onvindbaar" };
            var noAccessToCrates = new SingleChoiceOption { QuestionId = "Geen toegang tot kratten", Text = "Geen toegang tot kratten" };
            var unReachable = new SingleChoiceOption { QuestionId = "Adres onbereikbaar", Text = "Adres onbereikbaar" };
            var wrongAddressInfo = new SingleChoiceOption { QuestionId = "Locatie instructie klopt niet", Text = "Locatie instructie klopt niet" };
            var temporarySuspension = new SingleChoiceOption { QuestionId = "Tijdelijke stop", Text = "Tijdelijke stop" };

            deliveredStatus.PossibleOptions.Add(exchange);
            deliveredStatus.PossibleOptions.Add(notHome);
            deliveredStatus.PossibleOptions.Add(cratesNotFound);
            deliveredStatus.PossibleOptions.Add(notParticipant);
            deliveredStatus.PossibleOptions.Add(failedPregnancy);
            deliveredStatus.PossibleOptions.Add(addressNotFound);
            deliveredStatus.PossibleOptions.Add(noAccessToCrates);
            deliveredStatus.PossibleOptions.Add(unReachable);
            deliveredStatus.PossibleOptions.Add(wrongAddressInfo);
            deliveredStatus.PossibleOptions.Add(temporarySuspension);

            var cratesDelivered = new IntegerQuestion
            {
                QuestionId = "Afgeleverd",
                Description = "Aantal kratten geleverd",
                MinValue = 0,
                MaxValue = 100,
                Obligatory = true,
            };

            var cratesReceived = new IntegerQuestion
            {
                QuestionId = "Opgehaald",
                Description = "Aantal kratten opgehaald",
                MinValue = 0,
                MaxValue = 100,
                Obligatory = true
            };

            // Crates exchanged, participant not home, crates not found and wrong location
            // instruction lead to the delivered count. Participant stopped and miscarriage lead
            // straight to the received count. Address not found, no access to crates, address
            // unreachable and temporary stop get no link here.
            deliveredStatus.AddLink(new List<SingleChoiceOption> { exchange }, EqualityEnum.Equal, cratesDelivered);
            deliveredStatus.AddLink(new List<SingleChoiceOption> { notHome }, EqualityEnum.Equal, cratesDelivered);
            deliveredStatus.AddLink(new List<SingleChoiceOption> { cratesNotFound }, EqualityEnum.Equal, cratesDelivered);
            deliveredStatus.AddLink(new List<SingleChoiceOption> { notParticipant }, EqualityEnum.Equal, cratesReceived);
            deliveredStatus.AddLink(new List<SingleChoiceOption> { failedPregnancy }, EqualityEnum.Equal, cratesReceived);
            deliveredStatus.AddLink(new List<SingleChoiceOption> { wrongAddressInfo }, EqualityEnum.Equal, cratesDelivered);

            // After the delivered count, the received count follows by default, so the branches
            // that start at the delivered count go on to the received count unless a skipping
            // predicate applies.
            cratesDelivered.DefaultNextQuestion = cratesReceived;

            // Added to cratesReceived; it compares the root question's answer with the not-home
            // option using Equal. Together with the next predicate it covers the not-home and
            // crates-not-found outcomes. Both of these reach cratesReceived only through the
            // default link from cratesDelivered.
            var notHomeSingleSkipping = new MultiAnswerQuestionSkipping<IList<SingleChoiceOption>, SingleChoiceOption>
            {
                AnswerValueToEvaluate = new List<SingleChoiceOption> { notHome },
                EqualityMode = EqualityEnum.Equal,
                QuestionToValidateAnswerAgainst = deliveredStatus
            };

            cratesReceived.SkippingPredicates.Add(notHomeSingleSkipping);

            var cratesNotFoundSingleSkipping = new MultiAnswerQuestionSkipping<IList<SingleChoiceOption>, SingleChoiceOption>
            {
                AnswerValueToEvaluate = new List<SingleChoiceOption> { cratesNotFound },
                EqualityMode = EqualityEnum.Equal,
                QuestionToValidateAnswerAgainst = deliveredStatus
            };

            cratesReceived.SkippingPredicates.Add(cratesNotFoundSingleSkipping);

            // FirstQuestion points at the root, while Questions lists all three questions, whether
            // they are reached by a link or not.
            var firstQuestionary = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString(),
                FirstQuestion = deliveredStatus,
            };

            firstQuestionary.Questions.Add(deliveredStatus);
            firstQuestionary.Questions.Add(cratesDelivered);
            firstQuestionary.Questions.Add(cratesReceived);

            return firstQuestionary;
        }
    }
}

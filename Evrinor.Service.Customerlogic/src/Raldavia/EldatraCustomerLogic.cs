/*
 * Gives every parcel the same Dutch delivery questionnaire: a required single-select outcome, a
 * required recipient name followed by a signature, and a required return reason. UpdateParcel
 * attaches it to one parcel that has no survey yet. GetSurveyForParcels builds one questionnaire
 * for a group of parcels and maps every question to all of their ids. Both go through
 * CreateQuestionary, which returns new objects with a new GUID id on each call.
 */
namespace Evrinor.Service.Customerlogic.Raldavia
{
    using QualaDor.Reporter.Lib.Core.Domain;

    using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;

    using Evrinor.Core.Models;
    using Evrinor.Core.Models.ReporterExtensions;
    using Evrinor.Service.Customerlogic.Cloud;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Customer logic containing Eldatra specific predicates.
    /// </summary>
    public class EldatraCustomerLogic : CloudCustomerLogic
    {
        /// <summary>
        /// Leaves an existing survey untouched and returns the same parcel instance it was given.
        /// </summary>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey != null)
            {
                return parcelToUpdate;
            }

            // All parcels are updated with the same survey questions.
            parcelToUpdate.Survey = this.CreateQuestionary();
            return parcelToUpdate;
        }

        /// <summary>
        /// One questionary serves the whole selection. For example, three parcels A, B and C and
        /// the four questions give four mapper entries, each pairing a question id with A, B and C.
        /// With no parcels, every question maps to an empty sequence.
        /// </summary>
        public override Tuple<Questionary, QuestionToParcelMapper> GetSurveyForParcels(
            IEnumerable<Parcel> selectedParcels,
            Address address)
        {
            var mapper = new QuestionToParcelMapper();
            // This is a deferred LINQ query over the parcels, not a list, and the same query
            // object is passed to mapper.Add for each question.
            var parcelsAsStringId = selectedParcels.Select(p => p.ParcelId);
            var questionary = this.CreateQuestionary();
            foreach (var question in questionary.Questions)
            {
                mapper.Add(question.QuestionId, parcelsAsStringId);
            }

            return Tuple.Create(questionary, mapper);
        }

        public Questionary CreateQuestionary()
        {
            var deliveredStatus = new MultipleChoiceQuestion
            {
                QuestionId = "StopAfhandeling",
                Description = "Hoe is de huidige stop gegaan?",
                Obligatory = true,
                AllowMultipleSelect = false,
            };

            deliveredStatus.PossibleOptions.Add(
                new SingleChoiceOption { QuestionId = "AfgeleverdOpLocatie", Text = "Afgeleverd op locatie" });
            deliveredStatus.PossibleOptions.Add(new SingleChoiceOption { QuestionId = "NietThuis", Text = "Niet thuis" });
            deliveredStatus.PossibleOptions.Add(
                new SingleChoiceOption { QuestionId = "AfgeleverdBijBuren", Text = "Afgeleverd bij buren" });
            deliveredStatus.PossibleOptions.Add(
                new SingleChoiceOption { QuestionId = "AdresOnvindbaar", Text = "Adres onvindbaar" });
            deliveredStatus.PossibleOptions.Add(
                new SingleChoiceOption { QuestionId = "AdresOnbereikbaar", Text = "Adres onbereikbaar" });
            deliveredStatus.PossibleOptions.Add(
                new SingleChoiceOption { QuestionId = "RetourGenomen", Text = "Retour genomen" });

            var signature = new SignaturePadQuestion
            {
                QuestionId = "Handtekening",
                Description = "Handtekening"
            };

            var recipientName = new StringQuestion
            {
                QuestionId = "Naam",
                Description = "Naam ontvanger",
                Obligatory = true
            };

            var retourReason = new StringQuestion
            {
                QuestionId = "RetourReden",
                Description = "Reden van retour nemen",
                Obligatory = true
            };

            // The link options are new objects that repeat the QuestionId and Text of the matching
            // entries added above. Delivered on location and delivered to neighbours lead to the
            // recipient name, and a return leads to the return reason. Not home, address not found
            // and address unreachable get no link.
            deliveredStatus.AddLink(
                new List<SingleChoiceOption> { new SingleChoiceOption { QuestionId = "AfgeleverdOpLocatie", Text = "Afgeleverd op locatie" } },
                QualaDor.Reporter.Lib.Core.Evaluator.EqualityEnum.Equal,
                recipientName);
            deliveredStatus.AddLink(
                new List<SingleChoiceOption> { new SingleChoiceOption { QuestionId = "AfgeleverdBijBuren", Text = "Afgeleverd bij buren" } },
                QualaDor.Reporter.Lib.Core.Evaluator.EqualityEnum.Equal,
                recipientName);
            deliveredStatus.AddLink(
                new List<SingleChoiceOption> { new SingleChoiceOption { QuestionId = "RetourGenomen", Text = "Retour genomen" } },
                QualaDor.Reporter.Lib.Core.Evaluator.EqualityEnum.Equal,
                retourReason);

            // The signature is reached from the recipient name by default, and it is the only
            // question here whose Obligatory is left at its default.
            recipientName.DefaultNextQuestion = signature;

            var firstQuestionary = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString(),
                FirstQuestion = deliveredStatus,
            };

            firstQuestionary.Questions.Add(deliveredStatus);
            firstQuestionary.Questions.Add(recipientName);
            firstQuestionary.Questions.Add(signature);
            firstQuestionary.Questions.Add(retourReason);
            return firstQuestionary;
        }
    }
}

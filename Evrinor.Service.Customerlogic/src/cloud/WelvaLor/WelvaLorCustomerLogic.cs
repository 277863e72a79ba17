/*
 * Builds a branching delivery survey and attaches it to parcels that have none. CreateQuestionary
 * starts with a required single-select question that has two options. Choosing afgeleverd leads
 * through AddLink to the crate count, then the recipient name, then the signature pad. Choosing
 * retourGenomen leads to the return-reason question instead. All five questions are registered in
 * Questions, and UpdateParcel only builds one when Survey is null.
 */
using System;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Survey;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using System.Collections.Generic;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;

namespace Evrinor.Service.Customerlogic.Cloud.WelvaLor
{
	public class WelvaLorCustomerLogic : CloudCustomerLogic, IEvrinorCustomerLogic
	{

        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // An early return keeps any survey the parcel already carries.
            if (parcelToUpdate.Survey != null) return parcelToUpdate;
            parcelToUpdate.Survey = this.CreateQuestionary();
            return parcelToUpdate;
        }

        public Questionary CreateQuestionary()
        {

            Questionary questionary = new Questionary();
            // A new Guid per call gives each generated questionary a distinct identifier.
            questionary.UniqueQuestionaryIdId = Guid.NewGuid().ToString();

            // AllowMultipleSelect is false, so exactly one option drives the branch chosen by the
            // links below.
            var multipleQuestion = new MultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Hoe is de huidige stop gegaan?",
                Obligatory = true,
                QuestionId = "StopAfhandeling"
            };

            // Each option carries its own QuestionId, apart from the question's StopAfhandeling.
            var afgeleverd = new SingleChoiceOption() { QuestionId = "AfgeleverdOpLocatie", Text = "Afgeleverd op locatie" };
            var retourGenomen = new SingleChoiceOption() { QuestionId = "RetourGenomen", Text = "Retour genomen" };

            multipleQuestion.PossibleOptions.Add(afgeleverd);
            multipleQuestion.PossibleOptions.Add(retourGenomen);

            SignaturePadQuestion signaturePadQuestion = new SignaturePadQuestion
            {
                Description = "Handtekening",
                QuestionId = "Handtekening"
            };

            var naamOntvangerQuestion = new StringQuestion
            {
                Description = "Naam ontvanger",
                Obligatory = true,
                QuestionId = "Naam"
            };

            var aantalKrattenRetour = new IntegerQuestion
            {
                Description = "Aantal kratten retour?",
                Obligatory = true,
                QuestionId = "Kratten"
            };

            var retourRedenQuestion = new StringQuestion
            {
                Description = "Reden van retour nemen",
                Obligatory = true,
                QuestionId = "RetourReden"
            };

            // Each link matches one option with EqualityEnum.Equal. Picking afgeleverd leads to
            // aantalKrattenRetour, and picking retourGenomen leads to retourRedenQuestion.
            multipleQuestion.AddLink(new List<SingleChoiceOption>() { afgeleverd }, EqualityEnum.Equal, aantalKrattenRetour);
            multipleQuestion.AddLink(new List<SingleChoiceOption>() { retourGenomen }, EqualityEnum.Equal, retourRedenQuestion);
            // Only the afgeleverd branch continues past its first question, through the name and
            // then the signature. Neither retourRedenQuestion nor signaturePadQuestion is given a
            // DefaultNextQuestion here.
            aantalKrattenRetour.DefaultNextQuestion = naamOntvangerQuestion;
            naamOntvangerQuestion.DefaultNextQuestion = signaturePadQuestion;

            // The choice question is the entry point. The order in Questions differs from the
            // flow, with retourRedenQuestion added last.
            questionary.FirstQuestion = multipleQuestion;
            questionary.Questions.Add(multipleQuestion);
            questionary.Questions.Add(aantalKrattenRetour);
            questionary.Questions.Add(naamOntvangerQuestion);
            questionary.Questions.Add(signaturePadQuestion);
            questionary.Questions.Add(retourRedenQuestion);

            return questionary;

        }
	}
}

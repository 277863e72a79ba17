/*
 * Gives a parcel a branching delivery survey the first time UpdateParcel sees it, and leaves an
 * existing survey in place. The survey opens with a required question on how the stop went, which
 * has five options. Choosing the delivered option leads to a name question and then a signature.
 * Choosing the neighbours option leads to a house number or description question.
 */
using System;
using System.Collections.Generic;

using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;

using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.Dormevio
{
	public class DormevioLogic : CloudCustomerLogic, IEvrinorCustomerLogic
	{
		public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
		{
			// Keeps an existing survey, so a repeated update does not rebuild it with a new
			// identifier.
			if (parcelToUpdate.Survey == null)
			{
				parcelToUpdate.Survey = this.CreateSurvey();
			}

			return parcelToUpdate;
		}

		private Questionary CreateSurvey()
		{
			var questionary = new Questionary
			{
				UniqueQuestionaryIdId = Guid.NewGuid().ToString()
			};

			// Single selection, so each answer holds exactly one of the five options added below.
			var huidigeStopQuestion = new MultipleChoiceQuestion { AllowMultipleSelect = false };
			huidigeStopQuestion.Description = "Hoe is de huidige stop gegaan?";
			huidigeStopQuestion.Obligatory = true;
			huidigeStopQuestion.QuestionId = "hoe_is_de_huidige_stop_gegaan";

			// Create Possible Options
			var afgeleverd = new SingleChoiceOption { QuestionId = "afgeleverd", Text = "Afgeleverd" };
			var bijDeBuren = new SingleChoiceOption { QuestionId = "bij_de_buren", Text = "Bij de buren" };
			var rondomHetHuisNeergezet = new SingleChoiceOption { QuestionId = "rondom_het_huis_neergezet", Text = "Rondom het huis neergezet" };
			var nietThuis = new SingleChoiceOption { QuestionId = "niet_thuis", Text = "Niet thuis" };
			var manco = new SingleChoiceOption { QuestionId = "manco", Text = "Manco" };


			// add possible options to question
			huidigeStopQuestion.PossibleOptions.Add(afgeleverd);
			huidigeStopQuestion.PossibleOptions.Add(bijDeBuren);
			huidigeStopQuestion.PossibleOptions.Add(rondomHetHuisNeergezet);
			huidigeStopQuestion.PossibleOptions.Add(nietThuis);
			huidigeStopQuestion.PossibleOptions.Add(manco);

			// This is created before the name question because that question refers to it as its
			// default next question.
			var handtekeningQuestion = new SignaturePadQuestion
			{
				Description = "Handtekening",
				Obligatory = true,
				QuestionId = "handtekening"
			};

			var naamQuestion = new StringQuestion
			{
				Description = "Naam",
				Obligatory = true,
				QuestionId = "naam",
				DefaultNextQuestion = handtekeningQuestion
			};

			var huisnummerBeschrijvingQuestion = new StringQuestion
			{
				Description = "Huisnummer/beschrijving",
				Obligatory = true,
				QuestionId = "huisnummer_beschrijving"
			};

			// An answer equal to afgeleverd leads to naamQuestion, which then moves on to
			// handtekeningQuestion by default.
			huidigeStopQuestion.AddLink(new List<SingleChoiceOption> { afgeleverd }, EqualityEnum.Equal, naamQuestion);
			// An answer equal to bijDeBuren leads to the house number question. The other three
			// options get no link here.
			huidigeStopQuestion.AddLink(new List<SingleChoiceOption> { bijDeBuren }, EqualityEnum.Equal, huisnummerBeschrijvingQuestion);

			// All four questions are registered, including those reached only through a link or a
			// default next question.
			questionary.Questions.Add(huidigeStopQuestion);
			questionary.Questions.Add(naamQuestion);
			questionary.Questions.Add(handtekeningQuestion);
			questionary.Questions.Add(huisnummerBeschrijvingQuestion);

			// set FIRST question
			questionary.FirstQuestion = huidigeStopQuestion;

			return questionary;
		}
	}
}

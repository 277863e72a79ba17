/*
 * Attaches a signature survey to any parcel that has none, and also provides a builder for a
 * start/stop questionnaire of container and bag counts. UpdateParcel returns early when a survey
 * is already present, so an existing questionnaire is never replaced. Otherwise
 * CreateSignatureSurvey builds a fresh Questionary with a new GUID as its id. Both builders chain
 * their questions through FirstQuestion and DefaultNextQuestion and add them to Questions in that
 * same order.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using System;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using MvvmCross;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;

namespace Evrinor.Service.Customerlogic.Cloud.SolneNex
{
    public class SolneNexCustomerLogic : CloudCustomerLogic, IEvrinorCustomerLogic 
	{
        /// <summary>
        /// The parcel passed in is changed in place and returned; the address argument is not used.
        /// </summary>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey != null)
                return parcelToUpdate;

            
            parcelToUpdate.Survey = CreateSignatureSurvey();

            return parcelToUpdate;
        }

        /// <summary>
        /// The receiver's name comes first and leads to the signature pad, which ends the chain;
        /// only the name question is marked obligatory here.
        /// </summary>
        public Questionary CreateSignatureSurvey()
        {
            Questionary questionary = new Questionary();
            questionary.UniqueQuestionaryIdId = Guid.NewGuid().ToString();

            #region SignatureQuinstion

            // Handtekening vraag
            SignaturePadQuestion signatureQuestion = new SignaturePadQuestion()
            {
                Description = "Handtekening",
                QuestionId = "Handtekening"
            };
            
            // Naam vraag
            StringQuestion nameQuestion = new StringQuestion()
            {
                Description = "Naam ontvanger",
                Obligatory = true,
                QuestionId = "Naam"
            };

            questionary.FirstQuestion = nameQuestion;
            nameQuestion.DefaultNextQuestion = signatureQuestion;

            questionary.Questions.Add(nameQuestion);
            questionary.Questions.Add(signatureQuestion);
            #endregion SignatureQuinstion
            
            return questionary;
        }



        /// <summary>
        /// Builds four obligatory integer counts: containers and bags delivered, then containers
        /// and bags collected. None of them sets MinValue or MaxValue.
        /// </summary>
        public Questionary CreateStartStopSurvey()
        {
            Questionary questionary = new Questionary();
            questionary.UniqueQuestionaryIdId = Guid.NewGuid().ToString();

            #region StartStopQuestionary

            IntegerQuestion cgQuestion = new IntegerQuestion()
            {
                Description = "Aantal containers afgeleverd?",
                Obligatory = true,
                QuestionId = "ContainersGeleverd"
            };

            IntegerQuestion zgQuestion = new IntegerQuestion()
            {
                Description = "Aantal zakken afgeleverd?",
                Obligatory = true,
                QuestionId = "ZakkenGeleverd"
            };            

            IntegerQuestion coQuestion2 = new IntegerQuestion()
            {
                Description = "Aantal containers opgehaald?",
                Obligatory = true,
                QuestionId = "ContainersOpgehaald"
            };

            IntegerQuestion zoQuestion2 = new IntegerQuestion()
            {
                Description = "Aantal zakken opgehaald?",
                Obligatory = true,
                QuestionId = "ZakkenOpgehaald"
            };

            // The chain runs delivered containers, delivered bags, collected containers, collected
            // bags, and the last question has no next question.
            questionary.FirstQuestion = cgQuestion;
            cgQuestion.DefaultNextQuestion = zgQuestion;
            zgQuestion.DefaultNextQuestion = coQuestion2;
            coQuestion2.DefaultNextQuestion = zoQuestion2;

            questionary.Questions.Add(cgQuestion);
            questionary.Questions.Add(zgQuestion);
            questionary.Questions.Add(coQuestion2);
            questionary.Questions.Add(zoQuestion2);

            #endregion StartStopQuestionary
            return questionary;
        }
    }

}

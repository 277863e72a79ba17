/*
 * Builds the questionnaire attached to a parcel for this customer. UpdateParcel fills in a survey
 * only when the parcel has none, and CreateSurvey assembles a fresh Questionary on every call. The
 * questions form one path through DefaultNextQuestion: eight weight questions starting at swill,
 * four bag counts, a rejection reason, two feedback fields, then a yes/no delivery question that
 * ends at the receiver's name. Each question is also added to Questions in that same order, so the
 * list and the chain agree.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using QualaDor.Reporter.Lib.Core.Skipping;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;
using System;
using System.Collections.Generic;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using MvvmCross;
using Evrinor.Service.Customerlogic.Cloud.CalroTra;

namespace Evrinor.Service.Customerlogic.Cloud.CalroTra
{
    /// <summary>
    /// Registered by CalroTraProfile as the lazy IEvrinorCustomerLogic singleton; only the parcel
    /// update is overridden here, and everything else comes from CloudCustomerLogic.
    /// </summary>
    public class CalroTraLogic : CloudCustomerLogic, IEvrinorCustomerLogic 
	{
        /// <summary>
        /// Leaves an existing survey untouched, so calling this again on the same parcel keeps any
        /// questionnaire already in progress; the address argument is not used.
        /// </summary>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = this.CreateSurvey();
            }

            return parcelToUpdate;
        }

        public Questionary CreateSurvey()
        {
            Questionary questionary = new Questionary();
            // A new GUID per call gives each built questionnaire its own id, even though every
            // questionnaire uses the same QuestionId strings.
            questionary.UniqueQuestionaryIdId = Guid.NewGuid().ToString();
            // The first four weight questions are obligatory, take whole kilograms from 0 to 200,
            // and have no preset Value.
            IntegerQuestion  swillQuestion = new IntegerQuestion()
            {
			    Description = "Grondstoffen opgehaald; Swill (in kg)",
                MinValue = 0,
                MaxValue = 200,
                Obligatory = true,
			    QuestionId = "grondstof_swill_opgehaald_kg"
            };
            IntegerQuestion SinasappelschillenQuestion = new IntegerQuestion()
            {
                Description = "Grondstoffen opgehaald; Sinaasappelschillen (in kg)",
                MinValue = 0,
                MaxValue = 200,
                Obligatory = true,
                QuestionId = "grondstof_sinasappelschillen_opgehaald_kg"
            };
            IntegerQuestion KoffiepQuestion2 = new IntegerQuestion()
            {
                Description = "Grondstoffen opgehaald; Koffieprut (in kg)",
                MinValue = 0,
                MaxValue = 200,
                Obligatory = true,
                QuestionId = "grondstof_koffieprut_opgehaald_kg"
            };
            IntegerQuestion PlasticQuestion = new IntegerQuestion()
            {
                Description = "Grondstoffen opgehaald; Plastic (in kg)",
                MinValue = 0,
                MaxValue = 200,
                Obligatory = true,
                QuestionId = "grondstof_plastic_opgehaald_kg"
            };
            // The last four weights are optional and preset to 0, so a question that is left alone
            // still carries a value of 0 kg.
            IntegerQuestion TetraQuestion = new IntegerQuestion()
            {
                Description = "Grondstoffen opgehaald; Tetra (in kg)",
                MinValue = 0,
                MaxValue = 200,
                Obligatory = false,
                Value = 0,
                QuestionId = "grondstof_tetra_opgehaald_kg"
            };
            IntegerQuestion BlikQuestion = new IntegerQuestion()
            {
                Description = "Grondstoffen opgehaald; Blik (in kg)",
                MinValue = 0,
                MaxValue = 200,
                Obligatory = false,
                Value = 0,
                QuestionId = "grondstof_blik_opgehaald_kg"
            };
            IntegerQuestion KroonkurkenQuestion = new IntegerQuestion()
            {
                Description = "Grondstoffen opgehaald; Kroonkurken (in kg)",
                MinValue = 0,
                MaxValue = 200,
                Obligatory = false,
                Value = 0,
                QuestionId = "grondstof_kroonkurken_opgehaald_kg"
            };
            IntegerQuestion KurkQuestion = new IntegerQuestion()
            {
                Description = "Grondstoffen opgehaald; Kurk (in kg)",
                MinValue = 0,
                MaxValue = 200,
                Obligatory = false,
                Value = 0,
                QuestionId = "grondstof_krk_opgehaald_kg"
            };

            // FirstQuestion and the DefaultNextQuestion links set the answering order; at this
            // point the chain stops at KurkQuestion until it is extended further down.
            questionary.FirstQuestion = swillQuestion;
            swillQuestion.DefaultNextQuestion = SinasappelschillenQuestion;
            SinasappelschillenQuestion.DefaultNextQuestion = KoffiepQuestion2;
            KoffiepQuestion2.DefaultNextQuestion = PlasticQuestion;
            PlasticQuestion.DefaultNextQuestion = TetraQuestion;
            TetraQuestion.DefaultNextQuestion = BlikQuestion;
            BlikQuestion.DefaultNextQuestion = KroonkurkenQuestion;
            KroonkurkenQuestion.DefaultNextQuestion = KurkQuestion;

            // All seventeen questions built in this method are added to Questions in the same
            // order as the chain.
            questionary.Questions.Add(swillQuestion);
            questionary.Questions.Add(SinasappelschillenQuestion);
            questionary.Questions.Add(KoffiepQuestion2);
            questionary.Questions.Add(PlasticQuestion);
            questionary.Questions.Add(TetraQuestion);
            questionary.Questions.Add(BlikQuestion);
            questionary.Questions.Add(KroonkurkenQuestion);
            questionary.Questions.Add(KurkQuestion);


            // The four bag counts are optional, range from 0 to 100 and start at 0.
            IntegerQuestion AantalrzQuestion = new IntegerQuestion()
            {
                Description = "Aantal restzakken",
                MinValue = 0,
                MaxValue = 100,
                Obligatory = false,
                Value = 0,
                QuestionId = "aantal_restzakken"
            };
            IntegerQuestion AantalosQuestion = new IntegerQuestion()
            {
                Description = "Aantal open zakken",
                MinValue = 0,
                MaxValue = 100,
                Obligatory = false,
                Value = 0,
                QuestionId = "aantal_open_zakken"
            };
            IntegerQuestion AantaltzQuestion = new IntegerQuestion()
            {
                Description = "Aantal te zware zakken",
                MinValue = 0,
                MaxValue = 100,
                Obligatory = false,
                Value = 0,
                QuestionId = "aantal_zware_zakken"
            };
            IntegerQuestion AantalafkQuestion = new IntegerQuestion()
            {
                Description = "Aantal afgekeurde zakken",
                MinValue = 0,
                MaxValue = 100,
                Obligatory = false,
                Value = 0,
                QuestionId = "aantal_afgekeurde_zakken"
            };

            // This question is obligatory but gets a skipping predicate right below, so whether it
            // is asked depends on another answer.
            StringQuestion WaarafgeQuestion = new StringQuestion()
            {
                Description = "Waarom afgekeurd en welke stroom",
                Obligatory = true,
                QuestionId = "waarom_afgekeurd"
            };
            // The predicate compares the answer to AantalafkQuestion with 0 using Equal; a
            // rejected-bag count of 0 satisfies it and a count of 3 does not, which ties this
            // required reason to that count.
            WaarafgeQuestion.SkippingPredicates.Add(new QuestionSkipping<int?>()
            {
                AnswerValueToEvaluate = 0,
                EqualityMode = EqualityEnum.Equal,
                QuestionToValidateAnswerAgainst = AantalafkQuestion
            });

            // Extends the chain from the last weight question into the bag counts, giving the
            // order weights, counts, then the rejection reason.
            KurkQuestion.DefaultNextQuestion = AantalrzQuestion;
            AantalrzQuestion.DefaultNextQuestion = AantalosQuestion;
            AantalosQuestion.DefaultNextQuestion = AantaltzQuestion;
            AantaltzQuestion.DefaultNextQuestion = AantalafkQuestion;
            AantalafkQuestion.DefaultNextQuestion = WaarafgeQuestion;

            questionary.Questions.Add(AantalrzQuestion);
            questionary.Questions.Add(AantalosQuestion);
            questionary.Questions.Add(AantaltzQuestion);
            questionary.Questions.Add(AantalafkQuestion);
            questionary.Questions.Add(WaarafgeQuestion);

            StringQuestion FeedbackKwalQuestion = new StringQuestion()
            {
                Description = "Feedback Kwaliteit",
                Obligatory = false,
                QuestionId = "feedback_kwaliteit"
            };
            StringQuestion FeedbackklantQuestion = new StringQuestion()
            {
                Description = "Feedback Klant",
                Obligatory = false,
                QuestionId = "feedback_klant"
            };

            // The link to the delivery question starts from FeedbackklantQuestion and is set once
            // the delivery question is created below.
            WaarafgeQuestion.DefaultNextQuestion = FeedbackKwalQuestion;
            FeedbackKwalQuestion.DefaultNextQuestion = FeedbackklantQuestion;

            questionary.Questions.Add(FeedbackKwalQuestion);
            questionary.Questions.Add(FeedbackklantQuestion);

            // With AllowMultipleSelect false, only one of the two options below can be chosen.
            MultipleChoiceQuestion IetsBezorgdQuestion = new MultipleChoiceQuestion()
            {
                AllowMultipleSelect = false,
                Description = "Iets bezorgd?",
                Obligatory = true,
                QuestionId = "iets_bezorgd"
            };

            StringQuestion bezorgdname = new StringQuestion()
            {
                Description = "Wie heeft het aangenomen?",
                Obligatory = true,
                QuestionId = "bezorgd_name"
            };

            var yes = new SingleChoiceOption()
            {
                QuestionId = "bezorgd_ja",
                Text = "Ja"
            };
            var no = new SingleChoiceOption()
            {
                QuestionId = "bezorgd_nee",
                Text = "Nee"
            };

            IetsBezorgdQuestion.PossibleOptions.Add(yes);
            IetsBezorgdQuestion.PossibleOptions.Add(no);

            // Adds an equality link from the Ja option to the name question.
            IetsBezorgdQuestion.AddLink(new List<SingleChoiceOption> { yes }, equalityMode: EqualityEnum.Equal, questionToNavigateTo: bezorgdname);

            // The second assignment replaces the first, so the default next question after the
            // delivery question is bezorgdname.
            IetsBezorgdQuestion.DefaultNextQuestion = null;
            IetsBezorgdQuestion.DefaultNextQuestion = bezorgdname;


            // The two feedback questions now lead into the delivery question.
            FeedbackklantQuestion.DefaultNextQuestion = IetsBezorgdQuestion;

            questionary.Questions.Add(IetsBezorgdQuestion);
            // bezorgdname gets no DefaultNextQuestion, so it is the last question in the chain.
            questionary.Questions.Add(bezorgdname);


            return questionary;
        }
    }

}

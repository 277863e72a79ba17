/*
 * Attaches a delivery survey to parcels that lack one and returns parcels that already carry a
 * survey as they are. The entry question offers three single-select options keyed by the class
 * constants. The two delivered outcomes are linked to nextWeekQuestion. Every call to
 * CreateStartStopSurvey builds fresh question objects and gives the survey a new GUID, so no two
 * parcels share a survey instance.
 */
using System;
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.Plus
{
    public class FruitLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        /// <summary>
        /// These strings are set as the QuestionId of each delivery option, so the three options
        /// are told apart by these codes rather than by their display text.
        /// </summary>
        private const string DELIVERED = "AFGELEVERD", DELIVERED_NO_MONEY = "AFGELEVERD_NIET_BETAALD", NOT_DELIVERED = "NIET_AFGELEVERD";

        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey != null)
            {
                return parcelToUpdate;
            }

            parcelToUpdate.Survey = CreateStartStopSurvey();
            
            return parcelToUpdate;
        }

        private Questionary CreateStartStopSurvey()
        {
            var survey = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };

            var deliverOptionsQuestion = new MultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Is de aflevering gelukt?",
                Obligatory = true,
                QuestionId = "StopAfhandeling"
            };

            var afgeleverd = new SingleChoiceOption
            {
                QuestionId = DELIVERED,
                Text = "Ja, afgeleverd en betaald."
            };
          
            var afgeleverdZonderGeld = new SingleChoiceOption
            {
                QuestionId = DELIVERED_NO_MONEY,
                Text = "Ja, nog niet betaald.",
            };

            var nietAfgeleverd = new SingleChoiceOption
            {
                QuestionId = NOT_DELIVERED,
                Text = "Nee, niet afgeleverd."
            };
          
            deliverOptionsQuestion.PossibleOptions.Add(afgeleverd);
            deliverOptionsQuestion.PossibleOptions.Add(afgeleverdZonderGeld);
            deliverOptionsQuestion.PossibleOptions.Add(nietAfgeleverd);

            var nextWeekQuestion = new MultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Wil de klant volgende week weer een pakket ontvangen?",
                Obligatory = true,
                QuestionId = "VolgendeweekWeer"
            };

            var yes = new SingleChoiceOption
            {
                QuestionId = "JA",
                Text = "Ja"
            };

            var no = new SingleChoiceOption
            {
                QuestionId = "NEE",
                Text = "Nee"
            };

            nextWeekQuestion.PossibleOptions.Add(yes);
            nextWeekQuestion.PossibleOptions.Add(no);

            // DELIVERED and DELIVERED_NO_MONEY are linked to nextWeekQuestion with
            // EqualityEnum.Equal. NOT_DELIVERED gets no link, and neither question has a
            // DefaultNextQuestion set here.
            deliverOptionsQuestion.AddLink(new List<SingleChoiceOption>{ afgeleverd }, EqualityEnum.Equal, nextWeekQuestion);
            deliverOptionsQuestion.AddLink(new List<SingleChoiceOption> { afgeleverdZonderGeld }, EqualityEnum.Equal, nextWeekQuestion);

            survey.Questions.Add(deliverOptionsQuestion);
            survey.Questions.Add(nextWeekQuestion);
            // FirstQuestion points at the delivery question, which is also the first entry added
            // to Questions.
            survey.FirstQuestion = deliverOptionsQuestion;
            return survey;
        }
    }
}

/*
 * Attaches an arrival-and-departure survey to parcels without one and returns a parcel that
 * already has a survey untouched. The survey holds two timed single-select questions, each with
 * one option. The arrival question comes first, and its DefaultNextQuestion is the departure
 * question. Each created survey gets a new GUID as its unique id.
 */
using System;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.Plus
{
    public class PlusCustomerLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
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

            // Both steps use TimedMultipleChoiceQuestion, and each holds a single option, so
            // answering a step means confirming that one choice.
            var arrivedAt = new TimedMultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Ben je aangekomen bij de klant?",
                Obligatory = true,
                QuestionId = "tijdstip_aangekomen"
            };

            var yes = new SingleChoiceOption
            {
                QuestionId = "i_have_arrived",
                Text = "Ja! Ik ben er."
            };

            arrivedAt.PossibleOptions.Add(yes);

            survey.Questions.Add(arrivedAt);

            var leftAt = new TimedMultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Vertrek je bij de klant?",
                Obligatory = true,
                QuestionId = "tijdstip_vertrokken"
            };

            var no = new SingleChoiceOption
            {
                QuestionId = "i_am_leaving",
                Text = "Ja, ik vertrek weer bij de klant."
            };

            leftAt.PossibleOptions.Add(no);

            survey.Questions.Add(leftAt);

            // No AddLink calls are made, so the flow is given only by FirstQuestion and
            // arrivedAt.DefaultNextQuestion. leftAt has no next question set here.
            survey.FirstQuestion = arrivedAt;

            arrivedAt.DefaultNextQuestion = leftAt;

            return survey;
        }
    }
}

/*
 * Builds a branching stop-outcome survey for parcels that lack one and leaves existing surveys in
 * place. The entry question records how the stop went. Each of its options either falls through
 * DefaultNextQuestion to a shared, required remark question or is linked to a follow-up. The noId
 * option leads to an appointment question, and the returned option leads to a reason question,
 * whose options may in turn link to free-text reason questions. All six questions go into the
 * survey, which gets a fresh GUID and a fixed version string.
 */
using System;
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.ZaltaTo
{
    public class ZaltaToLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
          if (parcelToUpdate.Survey == null)
          {
            parcelToUpdate.Survey = CreateSurvey();
          }

          return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {
          // SurveyVersion is constant while UniqueQuestionaryIdId is new per survey, so two
          // parcels updated in turn carry the same version but different ids.
          var survey = new Questionary
          {
            UniqueQuestionaryIdId = Guid.NewGuid().ToString(),
            SurveyVersion = "Generic-1.0",
          };

          // This single remark question instance is shared as DefaultNextQuestion by all three
          // choice questions, so changing it changes the step each of them falls back to.
          var stringQuestion = new StringQuestion
          {
              Description = "Opmerking",
              Obligatory = true,
              QuestionId = "opmerking"
          };

          var howDidStopGoQuestion = new MultipleChoiceQuestion
          {
              AllowMultipleSelect = false,
              Description = "Hoe is de huidige stop gegaan?",
              Obligatory = true,
              QuestionId = "hoe_stop_gegaan",
              DefaultNextQuestion = stringQuestion,
          };

          var delivered = new SingleChoiceOption
          {
            QuestionId = "afgeleverd",
            Text = "Afgeleverd"
          };

          var noId = new SingleChoiceOption
          {
            QuestionId = "niet_thuis",
            Text = "Niet thuis"
          };

          var notFound = new SingleChoiceOption
          {
            QuestionId = "niet_gevonden",
            Text = "Zending ontbreekt"
          };

          var returned = new SingleChoiceOption
          {
            QuestionId = "retour",
            Text = "Retour"
          };


          // The delivered and notFound options get no link below, so their only continuation is
          // DefaultNextQuestion, which leads to the remark question.
          howDidStopGoQuestion.PossibleOptions.Add(delivered);
          howDidStopGoQuestion.PossibleOptions.Add(noId);
          howDidStopGoQuestion.PossibleOptions.Add(notFound);
          howDidStopGoQuestion.PossibleOptions.Add(returned);

          var newAppointmentMadeQuestion = new MultipleChoiceQuestion
          {
              Description = "Nieuwe afspraak gemaakt?",
              Obligatory = true,
              QuestionId = "nieuwe_afspraak",
              DefaultNextQuestion = stringQuestion,
          };

          var newAppointmentMade = new SingleChoiceOption
          {
            QuestionId = "nieuwe_afpsraak_gemaakt",
            Text = "Ja"
          };

          var newAppointmentNotMade = new SingleChoiceOption
          {
            QuestionId = "geen_nieuwe_afspraak_gemaakt",
            Text = "Nee"
          };

          newAppointmentMadeQuestion.PossibleOptions.Add(newAppointmentMade);
          newAppointmentMadeQuestion.PossibleOptions.Add(newAppointmentNotMade);

          var noDelivery = new MultipleChoiceQuestion
          {
              AllowMultipleSelect = false,
              Description = "Reden retour?",
              Obligatory = true,
              QuestionId = "reden_retour",
              DefaultNextQuestion = stringQuestion,
          };
          
          var deniedReason = new SingleChoiceOption
          {
            QuestionId = "geweigerd",
            Text = "Geweigerd"
          };

          var wrongAddress = new SingleChoiceOption
          {
            QuestionId = "verkeerd_adres",
            Text = "Verkeerd adres"
          };

          var othersReason = new SingleChoiceOption
          {
            QuestionId = "anders",
            Text = "Anders..."
          };

          noDelivery.PossibleOptions.Add(deniedReason);
          noDelivery.PossibleOptions.Add(wrongAddress);
          noDelivery.PossibleOptions.Add(othersReason);

          var deniedReasonQuestion = new StringQuestion
          {
              Description = "Reden geweigerd?",
              Obligatory = true,
              QuestionId = "reden_geweigerd"
          };

          var othersReasonQuestion = new StringQuestion
          {
              Description = "Reden retour?",
              Obligatory = true,
              QuestionId = "reden_anders"
          };

          // Only deniedReason and othersReason are linked to free-text follow-ups. wrongAddress
          // has no link, and neither follow-up question has a DefaultNextQuestion set here.
          noDelivery.AddLink(new List<SingleChoiceOption> {deniedReason}, EqualityEnum.Equal, deniedReasonQuestion);
          noDelivery.AddLink(new List<SingleChoiceOption> {othersReason}, EqualityEnum.Equal, othersReasonQuestion);

          // Both links use EqualityEnum.Equal: noId ties to newAppointmentMadeQuestion and
          // returned ties to noDelivery, and each of those two defaults to the remark question.
          howDidStopGoQuestion.AddLink(new List<SingleChoiceOption> { noId }, EqualityEnum.Equal, newAppointmentMadeQuestion);
          howDidStopGoQuestion.AddLink(new List<SingleChoiceOption> { returned }, EqualityEnum.Equal, noDelivery);

          // All six questions built above are added, including the linked follow-ups, with the
          // entry question first in the list.
          survey.Questions.Add(howDidStopGoQuestion);
          survey.Questions.Add(stringQuestion);
          survey.Questions.Add(newAppointmentMadeQuestion);
          survey.Questions.Add(noDelivery);
          survey.Questions.Add(deniedReasonQuestion);
          survey.Questions.Add(othersReasonQuestion);

          survey.FirstQuestion = howDidStopGoQuestion;

          return survey;
        }
      }
    }

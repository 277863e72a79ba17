/*
 * Attaches a survey to a parcel, chosen by how its Remark begins: couple, pickup, deliver or
 * decouple, ignoring case. UpdateParcel keeps any survey the parcel already has. Otherwise
 * CreateSurveyForDetectedType picks one of four builders, and each one gives its questionnaire a
 * new GUID id, chains the questions through DefaultNextQuestion and sets FirstQuestion. A blank or
 * unmatched remark, or a deliver stop in the middle of its group, yields null, so the parcel stays
 * without a survey and a later call checks it again.
 */
using System;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;
using Evrinor.Service.Customerlogic.Cloud;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Service.Customerlogic.Galsabex
{
    public class GalsabexCustomerLogic : CloudCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // An existing survey is never replaced, so repeated calls keep the same questions and
            // id.
            if (parcelToUpdate.Survey != null)
            {
                return parcelToUpdate;
            }

            // This may store null, and then the check above lets the next call look at the remark
            // again.
            parcelToUpdate.Survey = CreateSurveyForDetectedType(parcelToUpdate);
            return parcelToUpdate;
        }

        private Questionary CreateSurveyForDetectedType(Parcel input)
        {
            // Only the start of Remark is matched, so "Pickup 12" still selects the pickup survey.
            var coupleCase = "couple";
            var decoupleCase = "decouple";
            var pickupCase = "pickup";
            var dropCase = "deliver";

            // Testing for null or whitespace first keeps StartsWith from running on a null Remark.
            if (string.IsNullOrWhiteSpace(input.Remark))
            {
                return null;
            }

            // None of the four keywords begins another, so the order of these checks does not
            // change the result; "Decouple" fails this test because it starts with "de".
            if (input.Remark.StartsWith(coupleCase, StringComparison.OrdinalIgnoreCase))
            {
                return CoupleSurvey();
            }

            if (input.Remark.StartsWith(pickupCase, StringComparison.OrdinalIgnoreCase))
            {
                return PickupSurvey(input);
            }

            if (input.Remark.StartsWith(dropCase, StringComparison.OrdinalIgnoreCase))
            {
                return DeliverSurvey(input);
            }

            if (input.Remark.StartsWith(decoupleCase, StringComparison.OrdinalIgnoreCase))
            {
                return Decouple();
            }

            return null;
        }

        private Questionary CoupleSurvey()
        {
            var retVal = new Questionary();
            retVal.UniqueQuestionaryIdId = Guid.NewGuid().ToString();
            // Both plates must be exactly six characters, entered without dashes, and only the
            // truck plate is obligatory.
            var truckLicensePlateQuestion = new StringQuestion
            {
                Description = "Kenteken van de truck (zonder streepjes invoeren)",
                MaxLength = 6,
                MinLength = 6,
                Obligatory = true,
                QuestionId = "kenteken_truck"
            };

            var trailerLicensePlateQuestion = new StringQuestion
            {
                Description = "Kenteken van de trailer (zonder streepjes invoeren)",
                MaxLength = 6,
                MinLength = 6,
                Obligatory = false,
                QuestionId = "kenteken_trailer"
            };
            truckLicensePlateQuestion.DefaultNextQuestion = trailerLicensePlateQuestion;

            retVal.FirstQuestion = truckLicensePlateQuestion;
            retVal.Questions.Add(truckLicensePlateQuestion);
            retVal.Questions.Add(trailerLicensePlateQuestion);

            return retVal;
        }

        private Questionary PickupSurvey(Parcel input)
        {
            var retVal = new Questionary();
            retVal.UniqueQuestionaryIdId = Guid.NewGuid().ToString();

            // The whole Remark, keyword included, goes into both pallet prompts, so a remark
            // "pickup 4" shows up as "(pickup 4)".
            var commonCase = $"Let-op! Indien het meer pallets zijn dan op de ritopdracht staan ({input.Remark}), eerst contact opnemen met Central-Planning: 0000-000000";

            // Both counts run from 0 to 100, and the link below asks for euro pallets before
            // block/disposable.
            var aantalPallets = new IntegerQuestion
            {
                Description = "Hoeveel europallets heb je geladen bij deze klant?\r\n\r\n" + commonCase,
                MinValue = 0,
                MaxValue = 100,
                Obligatory = true,
                QuestionId = "aantal_europallets"
            };

            var aantalBlokWegwerp = new IntegerQuestion
            {
                Description = "Hoeveel blok/wegwerp heb je geladen bij deze klant? Let-op het gaat hier om een indicatie van het aantal europalletplaatsen dat de lading inneemt.\r\n\r\n" + commonCase,
                MinValue = 0,
                MaxValue = 100,
                Obligatory = true,
                QuestionId = "aantal_blok_of_wegwerp"
            };
            aantalPallets.DefaultNextQuestion = aantalBlokWegwerp;

            retVal.Questions.Add(aantalPallets);
            retVal.Questions.Add(aantalBlokWegwerp);
            retVal.FirstQuestion = aantalPallets;

            return retVal;
        }

        private Questionary DeliverSurvey(Parcel input)
        {
            var retVal = new Questionary();
            retVal.UniqueQuestionaryIdId = Guid.NewGuid().ToString();

            // Worked cases: position 1 of 3 gets only the arrival question, 3 of 3 only the
            // departure question, 2 of 3 no survey, and 1 of 1 both, arrival first.
            var isFirstOfGroup = input.NumberInGroup == 1;
            var isLastOfGroup = input.NumberInGroup == input.TotalInGroup;

            // Middle stops return null rather than an empty questionnaire, so no survey is
            // attached to them.
            if (!(isFirstOfGroup || isLastOfGroup))
            {
                return null;
            }

            // Each question offers one option, and its prompt tells the driver to select it only
            // on arrival or on leaving, so the answer time marks that moment.
            TimedMultipleChoiceQuestion firstQuestion = null;
            if (isFirstOfGroup)
            {
                firstQuestion = new TimedMultipleChoiceQuestion
                {
                    Description =
                        "We willen graag weten hoe lang je moet wachten. Daarom registreren we het tijdstip dat je deze vraag invult.\r\n\r\nWacht dus met het selecteren van ja totdat je bij GALSABEX bent geariveerd",
                    AllowMultipleSelect = false,
                    Obligatory = true,
                    QuestionId = "tijdstip_aangekomen"
                };
                var arriveOption = new SingleChoiceOption
                {
                    QuestionId = "i_have_arrived",
                    Text = "Ja! Ik ben gearriveerd bij GALSABEX!"
                };
                firstQuestion.PossibleOptions.Add(arriveOption);
                retVal.Questions.Add(firstQuestion);

            }

            TimedMultipleChoiceQuestion secondQuestion = null;
            if (isLastOfGroup)
            {

                secondQuestion = new TimedMultipleChoiceQuestion
                {
                    Description = "Wacht met het selecteren van ja totdat je vertrekt.",
                    AllowMultipleSelect = false,
                    Obligatory = true,
                    QuestionId = "tijdstip_vertrokken"
                };
                var leavesOption = new SingleChoiceOption
                {
                    QuestionId = "i_am_leaving",
                    Text = "Ik vertrek weer bij GALSABEX"
                };
                secondQuestion.PossibleOptions.Add(leavesOption);
                retVal.Questions.Add(secondQuestion);
            }

            // Arrival leads when it is present, otherwise departure leads; at least one exists
            // because middle stops have already returned.
            if (firstQuestion != null)
            {
                retVal.FirstQuestion = firstQuestion;
            }
            else if (secondQuestion != null)
            {
                retVal.FirstQuestion = secondQuestion;
            }

            // Both exist only in a one-parcel group, where arrival must lead on to departure.
            if (firstQuestion != null && secondQuestion != null)
            {
                firstQuestion.DefaultNextQuestion = secondQuestion;
            }

            return retVal;
        }

        private Questionary Decouple()
        {
            var retVal = new Questionary();
            retVal.UniqueQuestionaryIdId = Guid.NewGuid().ToString();

            // Closing survey for decoupling: one free-text question asking the driver for remarks,
            // with no minimum length.
            var lastQuestion = new StringQuestion()
            {
                Description = "Bedankt voor het rijden van deze route; zijn er nog vragen of opmerkingen?",
                Obligatory = true,
                MinLength = 0,
                QuestionId = "opmerkingen_van_chauffeur"
            };

            retVal.Questions.Add(lastQuestion);
            retVal.FirstQuestion = lastQuestion;


            return retVal;
        }
    }
}

/*
 * Builds its own fixed survey rather than using EvriNorSurveyService, and attaches it to parcels
 * that have none. CreateSurvey first makes fourteen integer questions through NumberQuestion and
 * then two free-text questions. It links all sixteen into one straight chain through
 * DefaultNextQuestion, starting at krattenGeleverd. It then adds them to Questions in the same
 * order. UpdateParcel only calls CreateSurvey when Survey is null, so each parcel gets a new
 * questionary with its own identifier once.
 */
using System;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.Survey;

namespace Evrinor.Service.Customerlogic.Cloud.Gardevia
{
    public class GardeviaLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // An existing survey is kept and the same parcel is returned.
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = this.CreateSurvey();
            }
            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {
            // Only these first two questions pass obligatory as true. Every other NumberQuestion
            // call keeps the default of false, and every count ranges from 0 to 100 and starts at
            // 0.
            IntegerQuestion krattenGeleverd = NumberQuestion("7350", "Kratten geleverd", true);
            IntegerQuestion krattenRetour = NumberQuestion("7350_ret", "Kratten retour", true);

            IntegerQuestion stasGeleverd = NumberQuestion("7349", "DV tassen geleverd");
            IntegerQuestion stasRetour = NumberQuestion("7349_ret", "DV tassen retour");

            IntegerQuestion boxGeleverd = NumberQuestion("7354", "DV boxen geleverd");
            IntegerQuestion boxRetour = NumberQuestion("7354_ret", "DV boxen retour");

            IntegerQuestion friskrat12Fles2 = NumberQuestion("123961", "Friskrat 12 Fles 1 x 2.00");

            IntegerQuestion krat1bier = NumberQuestion("123988", "Krat Bier met fles 1 / 2 1X 1.95");
            IntegerQuestion kratFrisleeg28fl = NumberQuestion("123963", "Krat fris leeg 28fl 1 x 2.20");

            IntegerQuestion fleslegen = NumberQuestion("123969", "Bierfles leeg 1x 0.10");

            IntegerQuestion kratFrisVol28l = NumberQuestion("123974", "Krat fris vol 28fl 1 x 5.00");
            IntegerQuestion kratBierMetHeleFles = NumberQuestion("123975", "Krat bier met fles heel 1 x 3.90");

            IntegerQuestion beugel = NumberQuestion("123970", "Bierfles Beugel 1 x 0.10");

            IntegerQuestion petFles = NumberQuestion("123967", "Fles pet fris 1x 0.25");

            // The two text questions are optional and come last in the chain.
            var naamOntvanger = new StringQuestion
            {
                Description = "Naam ontvanger",
                Obligatory = false,
                QuestionId = "naam_ontvanger"
            };

            var opmerking = new StringQuestion
            {
                Description = "Opmerking",
                Obligatory = false,
                QuestionId = "opmerking"
            };

            // A new Guid is drawn on each call, so no two generated questionaries share
            // UniqueQuestionaryIdId.
            Questionary questionary = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString(),
                // Set the first question
                FirstQuestion = krattenGeleverd
            };

            // Each question points to the next one in a single line with no branches. Adding,
            // removing or reordering a question means changing both its neighbours here and its
            // place in the Questions list below.
            krattenGeleverd.DefaultNextQuestion = krattenRetour;
            krattenRetour.DefaultNextQuestion = stasGeleverd;
            stasGeleverd.DefaultNextQuestion = stasRetour;
            stasRetour.DefaultNextQuestion = boxGeleverd;
            boxGeleverd.DefaultNextQuestion = boxRetour;
            boxRetour.DefaultNextQuestion = friskrat12Fles2;
            friskrat12Fles2.DefaultNextQuestion = krat1bier;
            krat1bier.DefaultNextQuestion = kratFrisleeg28fl;
            kratFrisleeg28fl.DefaultNextQuestion = fleslegen;
            fleslegen.DefaultNextQuestion = kratFrisVol28l;
            kratFrisVol28l.DefaultNextQuestion = kratBierMetHeleFles;
            kratBierMetHeleFles.DefaultNextQuestion = beugel;
            beugel.DefaultNextQuestion = petFles;
            petFles.DefaultNextQuestion = naamOntvanger;
            // opmerking gets no DefaultNextQuestion, which makes it the last link in the chain.
            naamOntvanger.DefaultNextQuestion = opmerking;

            // The Questions list repeats the chain order exactly, from krattenGeleverd to
            // opmerking.
            questionary.Questions.Add(krattenGeleverd);
            questionary.Questions.Add(krattenRetour);
            questionary.Questions.Add(stasGeleverd);
            questionary.Questions.Add(stasRetour);
            questionary.Questions.Add(boxGeleverd);
            questionary.Questions.Add(boxRetour);
            questionary.Questions.Add(friskrat12Fles2);
            questionary.Questions.Add(krat1bier);
            questionary.Questions.Add(kratFrisleeg28fl);
            questionary.Questions.Add(fleslegen);
            questionary.Questions.Add(kratFrisVol28l);
            questionary.Questions.Add(kratBierMetHeleFles);
            questionary.Questions.Add(beugel);
            questionary.Questions.Add(petFles);
            questionary.Questions.Add(naamOntvanger);
            questionary.Questions.Add(opmerking);

            return questionary;
        }

        /// <summary>
        /// Makes an integer question with Value 0. Because maxValue comes before minValue, a call
        /// with four arguments, such as (id, text, false, 20), sets the maximum to 20 and leaves
        /// the minimum at 0.
        /// </summary>
        private static IntegerQuestion NumberQuestion(string questionId, string questionDescription, bool obligatory = false, int maxValue = 100, int minValue = 0)
        {
            return new IntegerQuestion()
            {
                QuestionId = questionId,
                Description = questionDescription,
                Obligatory = obligatory,
                Value = 0,
                MinValue = minValue,
                MaxValue = maxValue
            };
        }
    }
}

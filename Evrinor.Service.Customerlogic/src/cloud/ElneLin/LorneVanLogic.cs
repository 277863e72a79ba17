/*
 * Attaches a survey to a parcel that has none, picking its content from the route code. "BR"
 * yields four obligatory questions: two fill percentages and two yes/no checks. "CO" yields
 * seventeen optional count questions followed by an optional free-text remark. Any other code, or
 * a null route, gets the default survey from EvriNorSurveyService. Each survey chains its
 * questions from FirstQuestion through DefaultNextQuestion and also adds them to Questions in the
 * same order. Two static helpers build the integer and yes/no questions both surveys use.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Navigation;
using System;

namespace Evrinor.Service.Customerlogic.Cloud.ElneLin
{
    public class LorneVanLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {

        /// <summary>
        /// Compared against simpleRoute.Code in UpdateParcel; the switch match is exact and
        /// case-sensitive, so "br" falls through to the default survey.
        /// </summary>
        private const string BreadRoute = "BR";
        private const string CommercialRoute = "CO";

        /// <summary>
        /// Mutates and returns the same parcel instance; a parcel that already has a survey is
        /// returned untouched, so repeated calls keep the first survey and its Guid.
        /// </summary>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null, SimpleRoute simpleRoute = null)
        {
            if (parcelToUpdate.Survey == null)
            {
                // A null route makes the switch value null, which matches neither constant and so
                // lands in the default branch.
                switch (simpleRoute?.Code)
                {                    
                    case BreadRoute:
                        parcelToUpdate.Survey = CreateBRSurvey();
                        break;
                    case CommercialRoute:
                        parcelToUpdate.Survey = CreateCOSurvey();
                        break;
                    default:
                        // Each call passes a fresh SurveyOptions, so the default survey is built
                        // with that type's default settings.
                        parcelToUpdate.Survey = EvriNorSurveyService.GenerateDefaultSurvey(new SurveyOptions());
                        break;
                }
            }
            return parcelToUpdate;
        }


        /// <summary>
        /// Builds a new Questionary with a fresh Guid on every call, so no two parcels share a
        /// survey instance or id.
        /// </summary>
        private Questionary CreateBRSurvey()
        {
            var surveyResult = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };

            // Both percentage questions are obligatory and override the helper's default maximum
            // of 100 with 700, giving an accepted range of 0 to 700.
            var bakVullenQuestion = NumberQuestion("bak_gevuld", "% bak gevuld", true, 700);
            var broodInBakQuestion = NumberQuestion("brood_in_bak", "% brood in bak", true, 700);
            var huisvuilQuestion = CreateYesNoQuestion("huisvuil", "Huisvuil ?");
            var elastiekQuestion = CreateYesNoQuestion("elastiek", "Elastiek ?");

            // The chain runs bak_gevuld, brood_in_bak, huisvuil, elastiek; elastiek gets no
            // DefaultNextQuestion and ends the walk.
            surveyResult.FirstQuestion = bakVullenQuestion;
            bakVullenQuestion.DefaultNextQuestion = broodInBakQuestion;
            broodInBakQuestion.DefaultNextQuestion = huisvuilQuestion;
            huisvuilQuestion.DefaultNextQuestion = elastiekQuestion;

            surveyResult.Questions.Add(bakVullenQuestion);
            surveyResult.Questions.Add(broodInBakQuestion);
            surveyResult.Questions.Add(huisvuilQuestion);
            surveyResult.Questions.Add(elastiekQuestion);
            return surveyResult;
        }

        /// <summary>
        /// Every count question here relies on NumberQuestion's defaults, making it optional with a
        /// range of 0 to 100 and a starting value of 0.
        /// </summary>
        private Questionary CreateCOSurvey()
        {
            var surveyResult = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };

            var doliumFust = NumberQuestion("dolium_fust", "Dolium fust");
            var restFust = NumberQuestion("rest_fust", "Rest Fust");
            var keykegsFust = NumberQuestion("keykegs_fust", "Keykegs fust");
            var kegstarFust = NumberQuestion("kegstar_fust", "Kegstar fust");
            var restAfval_per_zak = NumberQuestion("restafval_per_zak", "Restafval per zak");
            var karton = NumberQuestion("karton", "Karton");
            var restAfvalContainer750 = NumberQuestion("restafval_container_750_Liter", "Restafval Container 750 Liter");
            var gfEmmers = NumberQuestion("gf_emmers", "GF Emmers");
            var glas240Liter = NumberQuestion("glas_container_240_liter", "Glas container 240 liter");
            var palletBox = NumberQuestion("palletbox", "Palletbox");
            var pmd = NumberQuestion("pmd", "PMD");
            var restAfvalContainer240 = NumberQuestion("restafval_container_240", "Restafval container 240");
            var restAfvalContainer1100 = NumberQuestion("restafval_container_1100", "Restafval container 1100");
            var kartonContainer1100 = NumberQuestion("karton_container_1100", "Karton container 1100");
            var kartonContainer750 = NumberQuestion("karton_container_750", "Karton container 750");
            var kartonBundel = NumberQuestion("karton_bundel", "Karton bundel");
            var koffieEmmers = NumberQuestion("koffie_emmers", "Koffie Emmers");
            // The closing free-text remark is optional, so the survey can be completed without any
            // typed input.
            var opmerkingQuestion = new StringQuestion
            {
                QuestionId = "opmerking",
                Description = "Opmerking",
                Obligatory = false
            };

            // Adds the questions in the same order as the DefaultNextQuestion chain below; keep
            // both lists in step when inserting or removing a question.
            surveyResult.Questions.Add(doliumFust);
            surveyResult.Questions.Add(restFust);
            surveyResult.Questions.Add(keykegsFust);
            surveyResult.Questions.Add(kegstarFust);
            surveyResult.Questions.Add(restAfval_per_zak);
            surveyResult.Questions.Add(karton);
            surveyResult.Questions.Add(restAfvalContainer750);
            surveyResult.Questions.Add(gfEmmers);
            surveyResult.Questions.Add(glas240Liter);
            surveyResult.Questions.Add(palletBox);
            surveyResult.Questions.Add(pmd);
            surveyResult.Questions.Add(restAfvalContainer240);
            surveyResult.Questions.Add(restAfvalContainer1100);
            surveyResult.Questions.Add(kartonContainer1100);
            surveyResult.Questions.Add(kartonContainer750);
            surveyResult.Questions.Add(kartonBundel);
            surveyResult.Questions.Add(koffieEmmers);
            surveyResult.Questions.Add(opmerkingQuestion);

            // Eighteen links starting at dolium_fust; opmerking is last and has no next question.
            surveyResult.FirstQuestion = doliumFust;
            doliumFust.DefaultNextQuestion = restFust;
            restFust.DefaultNextQuestion = keykegsFust;
            keykegsFust.DefaultNextQuestion = kegstarFust;
            kegstarFust.DefaultNextQuestion = restAfval_per_zak;
            restAfval_per_zak.DefaultNextQuestion = karton;
            karton.DefaultNextQuestion = restAfvalContainer750;
            restAfvalContainer750.DefaultNextQuestion = gfEmmers;
            gfEmmers.DefaultNextQuestion = glas240Liter;
            glas240Liter.DefaultNextQuestion = palletBox;
            palletBox.DefaultNextQuestion = pmd;
            pmd.DefaultNextQuestion = restAfvalContainer240;
            restAfvalContainer240.DefaultNextQuestion = restAfvalContainer1100;
            restAfvalContainer1100.DefaultNextQuestion = kartonContainer1100;
            kartonContainer1100.DefaultNextQuestion = kartonContainer750;
            kartonContainer750.DefaultNextQuestion = kartonBundel;
            kartonBundel.DefaultNextQuestion = koffieEmmers;
            koffieEmmers.DefaultNextQuestion = opmerkingQuestion;
            return surveyResult;
        }

        /// <summary>
        /// Produces a single-select, obligatory question with two options whose ids are "YES" and
        /// "NO"; the option id is stored in the option's QuestionId property.
        /// </summary>
        private static MultipleChoiceQuestion CreateYesNoQuestion(string questionId, string questionDescription)
        {
            var mcQuestion = new MultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = questionDescription,
                Obligatory = true,
                QuestionId = questionId
            };
            mcQuestion.PossibleOptions.Add(new SingleChoiceOption
            {
                QuestionId = "YES",
                Text = "Ja"
            });
            mcQuestion.PossibleOptions.Add(new SingleChoiceOption
            {
                QuestionId = "NO",
                Text = "Nee"
            });
            return mcQuestion;
        }

        /// <summary>
        /// For example, NumberQuestion("karton", "Karton") gives an optional question with MinValue
        /// 0, MaxValue 100 and Value 0. The BR survey passes true and 700 to make its questions
        /// obligatory and widen the upper bound.
        /// </summary>
        private static IntegerQuestion NumberQuestion(string questionId, string questionDescription, bool obligatory = false, int maxValue = 100, int minValue = 0)
        {
            var result = new IntegerQuestion
            {
                QuestionId = questionId,
                Description = questionDescription,
                Obligatory = obligatory,
                Value = 0,
                MinValue = minValue,
                MaxValue = maxValue
            };
            return result;
        }
    }
}

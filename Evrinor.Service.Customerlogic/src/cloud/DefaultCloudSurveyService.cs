/*
 * Builds a fresh delivery questionnaire on each call. A first question records how the stop went,
 * and links from the chosen answer lead into a receiver-name path, a neighbour path or a
 * return-reason question. SurveyOptions toggles individual answers, signature steps, alcohol
 * questions and extra closing questions, while null options yields a fixed basic layout. Questions
 * are wired together through AddLink and DefaultNextQuestion before being added to the
 * questionary, and FirstQuestion is set last so the flow starts at the stop-outcome question.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;
using System;
using System.Collections.Generic;

namespace Evrinor.Service.Customerlogic.Cloud
{
    public class DefaultCloudSurveyService : IEvriNorSurveyService
    {
        public Questionary GenerateDefaultSurvey(SurveyOptions options = null)
        {
            // A new GUID per call gives each generated questionary its own identifier, even though
            // the version tag stays the same.
            var questionary = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString(),
                SurveyVersion = "Generic-1.0"
            };

            //Create question: How is the stop completed?
            var multipleChoiceQuestion1 = new MultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Hoe is de huidige stop gegaan?",
                Obligatory = true,
                QuestionId = "hoe_stop_gegaan"
            };

            //Add the possible outcomes of the stop
            var answer1 = new SingleChoiceOption { QuestionId = "afgeleverd", Text = "Afgeleverd" };
            var answer2 = new SingleChoiceOption { QuestionId = "bij_buren", Text = "Bij buren" };
            var answer3 = new SingleChoiceOption { QuestionId = "niet_thuis", Text = "Niet thuis" };
            var answer4 = new SingleChoiceOption { QuestionId = "niet_gevonden", Text = "Zending ontbreekt" };
            var answer5 = new SingleChoiceOption { QuestionId = "retour", Text = "Retour" };


            // Answer order follows the Add calls: afgeleverd comes first and retour last, with the
            // optional answers between them. With null options the list is afgeleverd, bij_buren,
            // niet_thuis, retour; when options are passed, bij_buren depends on its flag.
            multipleChoiceQuestion1.PossibleOptions.Add(answer1);

            if (options == null || options.HasAtNeighborOptionEnabled)
            {
                multipleChoiceQuestion1.PossibleOptions.Add(answer2);
            }

            // The niet_thuis answer appears in exactly one place: here when it is not part of the
            // return, or in the return-reason list further down when IsNotAtHomePartOfReturn is
            // set.
            if (options == null || !options.IsNotAtHomePartOfReturn)
            {
                multipleChoiceQuestion1.PossibleOptions.Add(answer3);
            }

            // Unlike the two checks above, this one leaves the answer out for null options; it is
            // added only when NotFoundEnabled is explicitly true.
            if (options?.NotFoundEnabled == true)
            {
                multipleChoiceQuestion1.PossibleOptions.Add(answer4);
            }
            multipleChoiceQuestion1.PossibleOptions.Add(answer5);

            //question: name of receiver
            var stringQuestion1 = new StringQuestion
            {
                Description = "Naam ontvanger?",
                Obligatory = true,
                QuestionId = "naam"
            };

            var alcoholQuestion = new AlcoholQuestion { QuestionId = "nix18" };
            // The alcohol question leads to the receiver-name question only through its positive
            // option. It is reached at all only when HasAlcohol routes the delivered answer to it.
            alcoholQuestion.AddLink(new List<SingleChoiceOption> { alcoholQuestion.PositiveOption }, default(EqualityEnum), stringQuestion1);

            //neighbour question: name of receiver
            var stringQuestion5 = new StringQuestion
            {
                Description = "Naam ontvanger?",
                Obligatory = true,
                QuestionId = "naam_buur"
            };

            var alcoholQuestion2 = new AlcoholQuestion { QuestionId = "nix18_buur" };
            alcoholQuestion2.AddLink(new List<SingleChoiceOption> { alcoholQuestion2.PositiveOption }, default(EqualityEnum), stringQuestion5);
            //add a question: HouseNumber
            var stringQuestion6 = new StringQuestion
            {
                Description = "Huisnummer?",
                Obligatory = true,
                QuestionId = "welk_huisnummer"
            };

            // Add signature pad question: sign for client
            var signaturePadQuestion1 = new SignaturePadQuestion
            {
                Description = "Handtekening",
                QuestionId = "handtekening"
            };

            // Add signature pad question: sign for neighbour
            var signaturePadQuestion3 = new SignaturePadQuestion
            {
                Description = "Handtekening",
                QuestionId = "handtekening_buur"
            };

            // The neighbour path always continues from name to house number; signature and extra
            // questions are chained after that only when options are given.
            stringQuestion5.DefaultNextQuestion = stringQuestion6;
            if (options != null)
            {
                // With signatures on, a direct delivery runs name, signature, extra question, and
                // a neighbour delivery runs name, house number, signature, extra question. Without
                // signatures, the extra question follows the name or house number directly. A
                // missing extra question ends the chain at the step before it.
                if (options.HasSignatureOptionEnabled)
                {
                    stringQuestion6.DefaultNextQuestion = signaturePadQuestion3;
                    stringQuestion1.DefaultNextQuestion = signaturePadQuestion1;
                    if (options.ExtraDoneQuestion != null)
                        signaturePadQuestion1.DefaultNextQuestion = options.ExtraDoneQuestion;
                    if (options.ExtraNeighbourQuestion != null)
                        signaturePadQuestion3.DefaultNextQuestion = options.ExtraNeighbourQuestion;
                }
                else
                {
                    if (options.ExtraDoneQuestion != null)
                        stringQuestion1.DefaultNextQuestion = options.ExtraDoneQuestion;
                    if (options.ExtraNeighbourQuestion != null)
                        stringQuestion6.DefaultNextQuestion = options.ExtraNeighbourQuestion;
                }
            }

            var multipleChoiceQuestion2 = new MultipleChoiceQuestion
            {
                AllowMultipleSelect = false,
                Description = "Reden retour?",
                Obligatory = true,
                QuestionId = "reden_retour"
            };
            var answer6 = new SingleChoiceOption { QuestionId = "winkel_gesloten", Text = "Winkel gesloten" };
            var answer7 = new SingleChoiceOption { QuestionId = "geweigerd", Text = "Geweigerd" };
            var answer8 = new SingleChoiceOption { QuestionId = "verkeerd_adres", Text = "Verkeerd adres" };
            var answer9 = new SingleChoiceOption { QuestionId = "anders", Text = "Anders..." };
            // For example, null options gives geweigerd, verkeerd_adres, anders; with the
            // store-closed and not-at-home flags set, the list becomes winkel_gesloten, geweigerd,
            // verkeerd_adres, niet_thuis, anders.
            if (options != null && options.HasStoreClosedEnabled)
            {
                multipleChoiceQuestion2.PossibleOptions.Add(answer6);
            }
            multipleChoiceQuestion2.PossibleOptions.Add(answer7);
            multipleChoiceQuestion2.PossibleOptions.Add(answer8);


            if (options != null && options.IsNotAtHomePartOfReturn)
            {
                multipleChoiceQuestion2.PossibleOptions.Add(answer3);
            }
            multipleChoiceQuestion2.PossibleOptions.Add(answer9);

            //question: Why was the delivery refused?
            var stringQuestion3 = new StringQuestion
            {
                Description = "Reden geweigerd?",
                Obligatory = true,
                QuestionId = "reden_geweigerd"
            };

            //question: Which other reason caused the return?
            var stringQuestion4 = new StringQuestion
            {
                Description = "Reden retour?",
                Obligatory = true,
                QuestionId = "reden_anders"
            };

            // Only geweigerd and anders ask for a follow-up text; the other return reasons get no
            // link here.
            multipleChoiceQuestion2.AddLink(new List<SingleChoiceOption> { answer7 }, default(EqualityEnum), stringQuestion3);
            multipleChoiceQuestion2.AddLink(new List<SingleChoiceOption> { answer9 }, default(EqualityEnum), stringQuestion4);

            // HasAlcohol is compared with true, so null options sends the delivered and neighbour
            // answers straight to their name questions. niet_thuis and niet_gevonden get no link
            // here.
            multipleChoiceQuestion1.AddLink(new List<SingleChoiceOption> { answer1 }, default(EqualityEnum), options?.HasAlcohol == true ? (IQuestion)alcoholQuestion : stringQuestion1);
            multipleChoiceQuestion1.AddLink(new List<SingleChoiceOption> { answer2 }, default(EqualityEnum), options?.HasAlcohol == true ? (IQuestion)alcoholQuestion2 : stringQuestion5);
            multipleChoiceQuestion1.AddLink(new List<SingleChoiceOption> { answer5 }, default(EqualityEnum), multipleChoiceQuestion2);

            // The seven core questions are listed regardless of which answers were added.
            // Signature, extra and alcohol questions are listed only when options turn them on,
            // matching the links made above.
            questionary.Questions.Add(multipleChoiceQuestion1);
            questionary.Questions.Add(stringQuestion1);
            questionary.Questions.Add(stringQuestion5);
            questionary.Questions.Add(stringQuestion6);
            questionary.Questions.Add(multipleChoiceQuestion2);
            questionary.Questions.Add(stringQuestion3);
            questionary.Questions.Add(stringQuestion4);

            if (options != null && options.HasSignatureOptionEnabled)
            {
                questionary.Questions.Add(signaturePadQuestion1);
                questionary.Questions.Add(signaturePadQuestion3);
            }

            // Extra questions are listed whenever they are present, whether or not signatures are
            // enabled, since both branches above link them.
            if (options != null && options.ExtraDoneQuestion != null)
            {
                questionary.Questions.Add(options.ExtraDoneQuestion);
            }
            if (options != null && options.ExtraNeighbourQuestion != null)
            {
                questionary.Questions.Add(options.ExtraNeighbourQuestion);
            }
            if (options != null && options.HasAlcohol)
            {
                questionary.Questions.Add(alcoholQuestion);
                questionary.Questions.Add(alcoholQuestion2);
            }
            questionary.FirstQuestion = multipleChoiceQuestion1;
            return questionary;
        }
    }
}

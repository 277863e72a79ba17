/*
 * Attaches a fixed Dutch stop-outcome questionnaire to parcels without a survey and leaves
 * existing surveys alone. The opening question offers eleven single-select outcomes. Delivered,
 * pickup and exchange lead to the recipient name and a signature. At the neighbours leads to the
 * neighbour name, a neighbour signature and the house number. The remaining seven options get no
 * follow-up link.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.ValreNo
{
    using MvvmCross;

    using QualaDor.Reporter.Lib.Core;
    using QualaDor.Reporter.Lib.Core.Domain;
    using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;


    public class ValreNoLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {        
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // The parcel is updated in place and returned, and a survey that is already present is
            // not replaced.
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = CreateSurvey();
            }

            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {
            // Each call gets a new GUID, so each parcel's questionary has its own id.
            var questionary = new Questionary() { UniqueQuestionaryIdId = System.Guid.NewGuid().ToString() };

            var firstQuestion = new MultipleChoiceQuestion { Description = "Hoe is de huidige stop gegaan?",
                Obligatory = true, AllowMultipleSelect = false, QuestionId = "hoe_stop_gegaan" };
            // The variable names do not count straight through: option31 to option39 follow
            // option2 in the order they are added below.
            var option1 = new SingleChoiceOption() { QuestionId = "afgeleverd", Text = "Afgeleverd" };
            var option2 = new SingleChoiceOption() { QuestionId = "niet_thuis", Text = "Niet thuis" };
            var option31 = new SingleChoiceOption() { QuestionId = "geannuleerd_door_DC", Text = "Geannuleerd door DC" };
            var option32 = new SingleChoiceOption() { QuestionId = "geannuleerd_door_LM", Text = "Geannuleerd door LM" };
            var option33 = new SingleChoiceOption() { QuestionId = "geannuleerd_door_klant", Text = "Geannuleerd door klant" };
            var option34 = new SingleChoiceOption() { QuestionId = "geweigerd_door_klant", Text = "Geweigerd door klant" };
            var option35 = new SingleChoiceOption() { QuestionId = "ophaal", Text = "Ophaal" };
            var option36 = new SingleChoiceOption() { QuestionId = "omruiling", Text = "Omruiling" };
            var option37 = new SingleChoiceOption() { QuestionId = "verkeerd_adres", Text = "Verkeerd adres" };
            var option38 = new SingleChoiceOption() { QuestionId = "bij_de_buren", Text = "Bij de buren" };
            var option39 = new SingleChoiceOption() { QuestionId = "rondom_het_huis_neergezet", Text = "Rondom het huis neergezet" };
            firstQuestion.PossibleOptions.Add(option1);
            firstQuestion.PossibleOptions.Add(option2);
            firstQuestion.PossibleOptions.Add(option31);
            firstQuestion.PossibleOptions.Add(option32);
            firstQuestion.PossibleOptions.Add(option33);
            firstQuestion.PossibleOptions.Add(option34);
            firstQuestion.PossibleOptions.Add(option35);
            firstQuestion.PossibleOptions.Add(option36);
            firstQuestion.PossibleOptions.Add(option37);
            firstQuestion.PossibleOptions.Add(option38);
            firstQuestion.PossibleOptions.Add(option39);
            // The follow-up questions are built from the end of each chain backwards, so every
            // DefaultNextQuestion points at an object that already exists.
            var signaturePadQuestion = new SignaturePadQuestion { Description = "Handtekening", QuestionId = "handtekening" };
            var recepientNameQuestion = new StringQuestion { Description = "Naam ontvanger?", Obligatory = true, QuestionId = "naam_ontvanger",
                DefaultNextQuestion = signaturePadQuestion };
            // The house number question has no DefaultNextQuestion and closes the neighbour chain.
            var number = new StringQuestion { Description = "Welk huisnummer?", Obligatory = true, QuestionId = "welk_huisnummer" };
            var signaturePadQuestion2 = new SignaturePadQuestion { Description = "Handtekening", QuestionId = "handtekening_buur",
                DefaultNextQuestion = number };
            var recepientNameQuestion2 = new StringQuestion { Description = "Naam ontvanger?", Obligatory = true, QuestionId = "naam_ontvanger_buur",
                DefaultNextQuestion = signaturePadQuestion2 };
            
            // One link groups three options, so afgeleverd, ophaal and omruiling all share the
            // same recipient name and signature path.
            firstQuestion.AddLink(new System.Collections.Generic.List<SingleChoiceOption>() { option1, option35, option36 }, QualaDor.Reporter.Lib.Core.Evaluator.EqualityEnum.Equal, recepientNameQuestion);
            // Only bij_de_buren reaches the neighbour chain, and its signature is kept apart under
            // its own id, handtekening_buur.
            firstQuestion.AddLink(new System.Collections.Generic.List<SingleChoiceOption>() { option38 }, QualaDor.Reporter.Lib.Core.Evaluator.EqualityEnum.Equal, recepientNameQuestion2);
            
            // All six questions are listed, including ones reached only through
            // DefaultNextQuestion.
            questionary.Questions.Add(firstQuestion);
            questionary.Questions.Add(recepientNameQuestion);

            questionary.Questions.Add(signaturePadQuestion);
            questionary.Questions.Add(recepientNameQuestion2);
            questionary.Questions.Add(signaturePadQuestion2);
            questionary.Questions.Add(number);

            // The entry point is the same object as the first listed question.
            questionary.FirstQuestion = firstQuestion;
            return questionary;

        }

    }
}

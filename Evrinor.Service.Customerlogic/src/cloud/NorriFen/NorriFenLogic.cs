/*
 * Gives each parcel that arrives without a survey a fixed Dutch delivery questionnaire, and
 * returns a parcel that already has one untouched. CreateSurvey builds the question graph
 * bottom-up: follow-up questions are created first, so the questions and options that point at
 * them can hold the references. The opening question branches three ways. Delivered leads to the
 * recipient name and then the signature. Parcel return leads to a choice of reason. Delivery to
 * neighbours leads to the neighbour name, then the delivery address, then the signature.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.NorriFen
{
    using MvvmCross;

    using QualaDor.Reporter.Lib.Core.Domain;
    using QualaDor.Reporter.Lib.Core.Evaluator;
    using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;

    public class NorriFenLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {     
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // Only a missing survey is filled in. The parcel is changed in place and the same
            // instance is returned, so a second call keeps the survey made by the first.
            if (parcelToUpdate.Survey == null)
            {
                parcelToUpdate.Survey = CreateSurvey();
            }

            return parcelToUpdate;
        }

        private Questionary CreateSurvey()
        {
            // A fresh GUID on each call gives every parcel its own questionary identity, even
            // though the questions are identical.
            var questionary = new Questionary { UniqueQuestionaryIdId = System.Guid.NewGuid().ToString() };
            var retourQuestion = CreateRetourQuestion();
            var signatureQuestion = CreateSignatureQuestion();
            // Order matters here: the signature must exist before the name and address questions
            // that point at it through DefaultNextQuestion, and the address question must exist
            // before the neighbour name question.
            var nameQuestion = CreateRecepientNameQuestion(signatureQuestion);
            var addressQuestion = CreateAddressQuestion(signatureQuestion);
            var neighborNameQuestion = CreateNeighborNameQuestion(addressQuestion);
            var firstQuestion = CreateFirstQuestion(nameQuestion, retourQuestion, neighborNameQuestion);
            questionary.FirstQuestion = firstQuestion;
            
            // All six questions are listed, including those reached only through
            // DefaultNextQuestion, alongside the FirstQuestion entry point.
            questionary.Questions.Add(firstQuestion);
            questionary.Questions.Add(retourQuestion); 
            questionary.Questions.Add(nameQuestion);
            questionary.Questions.Add(neighborNameQuestion);
            questionary.Questions.Add(signatureQuestion);
            questionary.Questions.Add(addressQuestion);
            return questionary;
        }

        private static MultipleChoiceQuestion CreateRetourQuestion()
        {
            // Both options are added without links, so neither reason has a follow-up question
            // attached.
            var retourQuestion = new MultipleChoiceQuestion { Description = "Pakket retour", Obligatory = true, AllowMultipleSelect = false, QuestionId = "pakket_retour" };
            AddOption(retourQuestion, "niet_thuis", "Niet thuis");
            AddOption(retourQuestion, "beschadigd", "Beschadigd");
            return retourQuestion;
        }

        private static SignaturePadQuestion CreateSignatureQuestion()
        {
            return new SignaturePadQuestion { Description = "Handtekening", QuestionId = "handtekening"};
        }

        private static StringQuestion CreateAddressQuestion(SignaturePadQuestion signaturePadQuestion)
        {
            var addressQuestion = new StringQuestion { Description = "Op welk adres is het pakket afgeleverd?", Obligatory = true, QuestionId = "adres",
                DefaultNextQuestion = signaturePadQuestion };
            return addressQuestion;
        }

        /// <summary>
        /// It shares the description of the recipient name question but has its own id, buur_naam,
        /// and leads to the address question instead of going straight to the signature.
        /// </summary>
        private static StringQuestion CreateNeighborNameQuestion(StringQuestion addressQuestion)
        {
            var recepientNameQuestion = new StringQuestion { Description = "Naam", Obligatory = true, QuestionId = "buur_naam",
                DefaultNextQuestion = addressQuestion };
            return recepientNameQuestion;
        }

        private static StringQuestion CreateRecepientNameQuestion(SignaturePadQuestion signaturePadQuestion)
        {
            var recepientNameQuestion = new StringQuestion { Description = "Naam", Obligatory = true, QuestionId = "naam",
                DefaultNextQuestion = signaturePadQuestion };
            return recepientNameQuestion;
        }

        private static MultipleChoiceQuestion CreateFirstQuestion(StringQuestion nameQuestion,
            MultipleChoiceQuestion retourQuestion, StringQuestion neighborNameQuestion)
        {
            var firstQuestion = new MultipleChoiceQuestion { Description = "Hoe is het pakket afgehandeld?", Obligatory = true, AllowMultipleSelect = false, QuestionId = "afhandeling" };
            AddOptionDelivered(firstQuestion, nameQuestion);
            AddOptionRetour(firstQuestion, retourQuestion);
            AddOptionNeighbor(firstQuestion, neighborNameQuestion);
            return firstQuestion;
        }

        private static void AddOptionDelivered(MultipleChoiceQuestion firstQuestion, IQuestion nameQuestion)
        {
            AddOption(firstQuestion, "afgeleverd", "Afgeleverd", nameQuestion);
        }

        private static void AddOptionRetour(MultipleChoiceQuestion firstQuestion, IQuestion retourQuestion)
        {
            AddOption(firstQuestion, "pakket_retour", "Pakket retour", retourQuestion);
        }

        private static void AddOptionNeighbor(MultipleChoiceQuestion firstQuestion, IQuestion followingQuestion)
        {
            AddOption(firstQuestion, "afleveren_bij_buren", "Afleveren bij buren", followingQuestion);
        }

        /// <summary>
        /// Adds the option and links it, so that choosing it on baseQuestion leads to
        /// followingQuestion.
        /// </summary>
        private static void AddOption(MultipleChoiceQuestion baseQuestion, string questionId, string text, IQuestion followingQuestion)
        {
            var option = AddOption(baseQuestion, questionId, text);
            Link(baseQuestion, option, followingQuestion);
        }

        /// <summary>
        /// The questionId becomes the option's own id. For the return branch this is pakket_retour,
        /// the same string as the id of the retour question.
        /// </summary>
        private static SingleChoiceOption AddOption(MultipleChoiceQuestion baseQuestion, string questionId, string text)
        {
            var option = new SingleChoiceOption { QuestionId = questionId, Text = text };
            baseQuestion.PossibleOptions.Add(option);
            return option;
        }

        private static void Link(MultipleChoiceQuestion baseQuestion, SingleChoiceOption option, IQuestion followingQuestion)
        {
            // Each link covers one option, wrapped in a single-element list and compared with
            // Equal.
            baseQuestion.AddLink(new System.Collections.Generic.List<SingleChoiceOption>() { option }, EqualityEnum.Equal, followingQuestion);
        }
    }
}

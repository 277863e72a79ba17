/*
 * Presents a multiple-choice question, exposing the model's options, an optional cap on selections
 * and the chosen options as the answer, which starts from the model's default or an empty list.
 */
using System.Collections.Generic;
using Courier.ViewModels.Interfaces;
using Multiple = Survey.Models.Basic.Question.MultipleChoice;
using MultipleChoiceOption = Survey.Models.Basic.Question.MultipleChoiceOption;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class MultipleChoiceViewModel :
        BaseQuestionViewModel,
        global::Survey.Presentation.Interfaces.IComponentPresentation<IReadOnlyCollection<MultipleChoiceOption>>, IMultipleChoiceViewModel
    {
        public MultipleChoiceViewModel(Multiple multipleChoice)
            : base(multipleChoice)
        {
            Options = multipleChoice.Options;
            Input = multipleChoice.Default ?? new List<MultipleChoiceOption>();
            MaxSelected = multipleChoice.Max;
        }

        public IReadOnlyCollection<MultipleChoiceOption> Options { get; }
        public IReadOnlyCollection<MultipleChoiceOption> Input { get; set; }
        /// <summary>
        /// Null when the model gives no Max; nothing in this class checks Input against the cap.
        /// </summary>
        public int? MaxSelected { get; }
    }
}

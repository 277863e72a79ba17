/*
 * Holds a multiple-choice question's options, its current selection and an optional selection
 * limit for the view to bind to.
 */
using System.Collections.Generic;
using Courier.ViewModels.Interfaces;
using ReactiveUI.Fody.Helpers;
using Survey.Models.Basic.Question;

namespace Courier.ViewModels
{
    public class MultipleChoiceViewModel : BaseViewModel, IMultipleChoiceViewModel
    {
        public MultipleChoiceViewModel(
            IReadOnlyCollection<MultipleChoiceOption> options,
            IReadOnlyCollection<MultipleChoiceOption> input,
            int? maxSelected)
        {
            Options = options;
            // A null selection becomes an empty list, so Input is never null after construction.
            Input = input ?? new List<MultipleChoiceOption>();
            MaxSelected = maxSelected;
        }
        
        public IReadOnlyCollection<MultipleChoiceOption> Options { get; }
        
        [Reactive]
        public IReadOnlyCollection<MultipleChoiceOption> Input { get; set; }
        
        /// <summary>
        /// Only stored here; this class does not check it against Input.
        /// </summary>
        public int? MaxSelected { get; }
    }
}

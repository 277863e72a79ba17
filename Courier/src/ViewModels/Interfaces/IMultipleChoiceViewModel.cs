/*
 * Multiple-choice question view model: the available options, the settable selection, and an
 * optional maximum number of selections.
 */
using Survey.Models.Basic.Question;
using System.Collections.Generic;

namespace Courier.ViewModels.Interfaces
{
    public interface IMultipleChoiceViewModel
    {
        IReadOnlyCollection<MultipleChoiceOption> Options { get; }

        IReadOnlyCollection<MultipleChoiceOption> Input { get; set; }

        int? MaxSelected { get; }
    }
}
